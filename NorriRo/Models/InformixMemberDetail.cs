/*
 * Flat member record, mostly strings with a few ints and decimals. Nearly every value arrives as
 * text, dates included, so callers do any parsing and formatting. The only derived member is
 * fullname, which joins two of the name fields.
 */
using System;

namespace NorriRo.Models
{
        public class InformixMemberDetail
        {
            /// <summary>
            /// The constructor does nothing extra, so every string property starts null and every
            /// number starts at 0.
            /// </summary>
            public InformixMemberDetail()
            {
                
            }
            /// <summary>
            /// memberid, group and groupid are strings, so leading zeros or letters are kept as
            /// sent.
            /// </summary>
            public string memberid { get; set; }                   
            public string group { get; set; }                   
            public string groupid { get; set; }                    
            public string plan_aseg { get; set; }                    
            public string name { get; set; }
            public string initial { get; set; }
            public string lname1 { get; set; }                  
            public string lname2 { get; set; }
            /// <summary>
            /// bdate is text, and age is a separate int that nothing here computes from it, so the
            /// two can disagree.
            /// </summary>
            public string bdate { get; set; }                  
            public int age { get; set; }         
            public string address1 { get; set; }                
            public string address2 { get; set; }                 
            public string city { get; set; }                  
            public string state { get; set; }                
            public string zipcode1 { get; set; }                 
            public string zipcode2 { get; set; }                    
            /// <summary>
            /// Phone numbers and zip codes are strings, which keeps their formatting and leading
            /// zeros.
            /// </summary>
            public string homephone { get; set; }                   
            public string workphone { get; set; }           
            public string email { get; set; }               
            public string gender { get; set; }              
            public string maritalstatus { get; set; }              
            /// <summary>
            /// jointid, jointgroup and jointgroupid have the same string types as memberid, group
            /// and groupid.
            /// </summary>
            public string jointid { get; set; }                   
            public string jointgroup { get; set; }               
            public string jointgroupid { get; set; }               
            public string contractstatus { get; set; }           
            /// <summary>
            /// Contract, start and log dates are strings as well and are not parsed here.
            /// </summary>
            public string effectivedate { get; set; }               
            public string expirationdate { get; set; }        
            public string codtipo { get; set; }             
            public string codplan { get; set; }           
            /// <summary>
            /// The wp fields are strings rather than numbers or dates, so any arithmetic on them
            /// needs parsing first.
            /// </summary>
            public string wpstudies { get; set; }                
            public string wpsurgery { get; set; }                  
            public string wpmaternity { get; set; }                  
            public string wppharmacy { get; set; }                
            public string plan_type { get; set; }                  
            public string groupdes { get; set; }                
            public string pharmacycode { get; set; }                
            public string pharmacydes { get; set; }                 
            public string viewcode { get; set; }                 
            public string viewdes { get; set; }                 
            public string viewstatus { get; set; }          
            public string majorcode { get; set; }               
            public string majordes { get; set; }          
            public string majorstatus { get; set; }        
            public string lifecode { get; set; }           
            public string dentalcode { get; set; }
            /// <summary>
            /// These amounts are decimal and read as 0 when unset, which cannot be told apart from
            /// a real zero.
            /// </summary>
            public decimal prima { get; set; }               
            public decimal groupcontribution { get; set; }
            public decimal jointcontribution { get; set; }
            public decimal rcan_medi { get; set; }             
            public decimal rcan_major { get; set; }         
            public decimal rcan_vida { get; set; }               
            public string anofiscal { get; set; }              
            public string ss { get; set; }             
            public string previousplan { get; set; }         
            public string batch { get; set; }                  
            public string aren_aseg { get; set; }          
            public string aseg_vida { get; set; }          
            public string startdate { get; set; }           
            public string startloguser { get; set; }         
            public string startlogdate { get; set; }              
            public string changeloguser { get; set; }            
            public string changelogdate { get; set; }          
            public string secundaryplan { get; set; }        
            public string cod_ocupa { get; set; }          
            public string pinnumber { get; set; }                
            public string anum_adic { get; set; }            
            public string codvoid { get; set; }            
            public string contractdate { get; set; }               
            public string cellphone { get; set; }             
            public string aconsultorio_aseg { get; set; }             
            public string cod_tarjeta { get; set; }               
            public string aseguro_social_id { get; set; }              
            public decimal rcan_dvf { get; set; }                 
            public decimal rcan_dental { get; set; }         
            public decimal rcan_vision { get; set; }                

            /// <summary>
            /// Trims name and lname1 and joins them with one space, leaving out initial and lname2.
            /// For "  AB " and "CD  " it gives "AB CD"; an empty name gives " CD", because Join
            /// keeps empty parts; a null in either field throws NullReferenceException.
            /// </summary>
            public string fullname { get { return string.Join(" ", new string[] { name.Trim(), lname1.Trim() }); } }
        }
}
