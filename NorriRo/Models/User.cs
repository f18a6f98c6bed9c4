/*
 * Plain account record with no logic. The parameterless constructor leaves everything at default,
 * and the positional constructor copies all thirty arguments into the properties of the same
 * names. Nullable types on flags, dates and question numbers keep an unset value apart from false
 * or zero.
 */
using System;

namespace NorriRo.Models
{
    public class User
    {
		public User() { }
		/// <summary>
		/// Arguments follow the property declaration order, and neighbours often share a type, such
		/// as the strings from firstName through email, so swapping two still compiles and silently
		/// stores values in the wrong fields.
		/// </summary>
		public User(
			long idkey,
			string firstName,
			string lastName,
			string memberid,
			string lastFourSSN,
			string dob,
			string username,
			string password,
			string email,
			bool? accountconfirm,
			string pinnumber,
			DateTime? createdOn,
			int? product,
			string validationString,
			bool? showit,
			bool? isLock,
			DateTime? updateOn,
			string updateBy,
			bool? smsSubscription,
			string smsPhone,
			DateTime? lastLoginWebApp,
			DateTime? lastLoginMobileApp,
			int? question1,
			int? question2,
			string answer1,
			string answer2,
			bool? isTempPwd,
			string resetToken,
			string secondLastName,
			string phone)
		{
			this.idkey = idkey;
			this.firstName = firstName;
			this.lastName = lastName;
			this.memberid = memberid;
			this.lastFourSSN = lastFourSSN;
			this.dob = dob;
			this.username = username;
			this.password = password;
			this.email = email;
			this.accountconfirm = accountconfirm;
			this.pinnumber = pinnumber;
			this.createdOn = createdOn;
			this.product = product;
			this.validationString = validationString;
			this.showit = showit;
			this.isLock = isLock;
			this.updateOn = updateOn;
			this.updateBy = updateBy;
			this.smsSubscription = smsSubscription;
			this.smsPhone = smsPhone;
			this.lastLoginWebApp = lastLoginWebApp;
			this.lastLoginMobileApp = lastLoginMobileApp;
			this.question1 = question1;
			this.question2 = question2;
			this.answer1 = answer1;
			this.answer2 = answer2;
			this.isTempPwd = isTempPwd;
			this.resetToken = resetToken;
			this.secondLastName = secondLastName;
			this.phone = phone;
		}
		public long idkey { get; set; }
		public string firstName { get; set; }
		public string lastName { get; set; }
		public string memberid { get; set; }
		public string lastFourSSN { get; set; }
		/// <summary>
		/// dob is a string, so no date parsing happens here.
		/// </summary>
		public string dob { get; set; }
		public string username { get; set; }
		public string password { get; set; }
		public string email { get; set; }
		public bool? accountconfirm { get; set; }
		public string pinnumber { get; set; }
		/// <summary>
		/// createdOn, updateOn and both last-login stamps are DateTime? and stay null until set.
		/// </summary>
		public DateTime? createdOn { get; set; }
		public int? product { get; set; }
		public string validationString { get; set; }
		public bool? showit { get; set; }
		public bool? isLock { get; set; }
		public DateTime? updateOn { get; set; }
		public string updateBy { get; set; }
		public bool? smsSubscription { get; set; }
		public string smsPhone { get; set; }
		public DateTime? lastLoginWebApp { get; set; }
		public DateTime? lastLoginMobileApp { get; set; }
		/// <summary>
		/// question1 and question2 are int? beside the string answers answer1 and answer2, and
		/// nothing here ties them together.
		/// </summary>
		public int? question1 { get; set; }
		public int? question2 { get; set; }
		public string answer1 { get; set; }
		public string answer2 { get; set; }
		public bool? isTempPwd { get; set; }
		public string resetToken { get; set; }
		public string secondLastName { get; set; }
		public string phone { get; set; }
	}
}
