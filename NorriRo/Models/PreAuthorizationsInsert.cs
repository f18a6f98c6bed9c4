/*
 * Holds a pre-authorization submission: member, office, contact and place text, plus an attached
 * file as bytes with its size as a string.
 */
namespace NorriRo.Models
{
    public class PreAuthorizationsInsert
    {
        public int Pre_Id { get; set; }

        public string Pre_MemberID_Pri { get; set; }

        public string Pre_MemberID_Sec { get; set; }

        public string Pre_OfficeCode { get; set; }

        /// <summary>
        /// The service date stays a string, so its format is whatever the caller sends.
        /// </summary>
        public string Pre_ServiceDate { get; set; }

        public string Pre_Telephone { get; set; }

        public string Pre_Fax { get; set; }

        public string Pre_Email { get; set; }

        public string Pre_Extension { get; set; }

        /// <summary>
        /// Pre_Contents and Pre_FileSize are set separately, and nothing keeps the size in step
        /// with the byte array.
        /// </summary>
        public byte[] Pre_Contents { get; set; }

        public string Pre_FileSize { get; set; }

        public string Pre_name_Pri { get; set; }

        public string Pre_name_Sec { get; set; }

        public string Pre_place_Service { get; set; }

        public int Pre_SourceID { get; set; }

        public string Pre_OfficeOther { get; set; }

        public PreAuthorizationType Pre_Type { get; set; }
    }
}
