/*
 * Uses the property names of PreAuthorizationsInsert minus Pre_Extension, Pre_Contents,
 * Pre_FileSize, Pre_SourceID and Pre_Type, so no file bytes travel in this shape; Pre_ServiceDate
 * remains a string.
 */
namespace NorriRo.Models
{
    public class PreAuthorizationsResponde
    {
        public int Pre_Id { get; set; }

        public string Pre_MemberID_Pri { get; set; }

        public string Pre_MemberID_Sec { get; set; }

        public string Pre_OfficeCode { get; set; }

        public string Pre_ServiceDate { get; set; }

        public string Pre_Telephone { get; set; }

        public string Pre_Fax { get; set; }

        public string Pre_Email { get; set; }

        public string Pre_name_Pri { get; set; }

        public string Pre_name_Sec { get; set; }

        public string Pre_place_Service { get; set; }

        public string Pre_OfficeOther { get; set; }
    }
}
