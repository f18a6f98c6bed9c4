/*
 * Sends requests to the SOAP service that Xamarin.Forms DependencyService supplies and turns the
 * replies into typed results, with reflection helpers that map between object lists and
 * DataTables, plus two input checks. Every request passes the caller's method name and parameter
 * string with the same two fixed extra arguments, then reads the reply's ToString text as JSON.
 * The three request helpers differ in what a failure returns: an unsuccessful WebServiceResponse,
 * an empty list, or null. The DataTable path of consumeProxyListOnly relies on ConvertDataTable
 * and GetItem to copy columns into properties of the same name.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Mail;
using System.Reflection;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using NorriRo.Interfaces;

namespace NorriRo.Models
{
    public static class Tools
    {
        /// <summary>
        /// Cached service instance, filled on the first read of fmProxy and reused afterwards.
        /// </summary>
        private static ISoapService _fmProxy;

        public static ISoapService fmProxy
        {
            get
            {
                // Resolves the ISoapService only while the cache is null, so a null result from
                // DependencyService is not kept and the next read asks again.
                return _fmProxy ?? (_fmProxy = DependencyService.Get<ISoapService>());
            }
        }

        public static WebServiceResponse<T> consumeProxy<T>(string methodName, string parameters)
        {
            try
            {
                var response = fmProxy.DoRequest(parameters, methodName, "1", "YOUR-SERVICE-KEY");
                // A null reply makes ToString throw, and text that does not fit the response shape
                // makes deserialisation throw; both end in the catch below.
                return JsonConvert.DeserializeObject<WebServiceResponse<T>>(response.ToString());
            }

            catch (Exception e)
            {
                // A failure becomes a response with successful false, an empty body and the
                // exception's message, so callers check successful instead of catching.
                var response = new WebServiceResponse<T>
                {
                    body = new List<T>(),
                    message = e.Message,
                    successful = false
                };
                return response;
            }
        }

        public static List<T> consumeProxyListOnly<T>(string methodName, string parameters, bool isReponseDataTable = false)
        {
            try
            {
                object response = fmProxy.DoRequest(parameters, methodName, "1", "YOUR-SERVICE-KEY");
                List<T> result = null;
                // With the flag set, Json.NET reads the reply as a DataTable, which expects an
                // array of flat objects, and the rows are then copied into T by column name.
                // Column types are inferred from the JSON tokens, with whole numbers becoming
                // long, so the property types must match. For example, [{"Name":"a"},{"Name":"b"}]
                // gives two rows and two T objects whose string Name is "a" and "b".
                if (isReponseDataTable)
                {
                    result = ConvertDataTable<T>(JsonConvert.DeserializeObject<DataTable>(response.ToString()));
                }else
                {
                    result = JsonConvert.DeserializeObject<List<T>>(response.ToString());
                }
                return result;
            }

            catch (Exception e)
            {
                // Any failure, including a type mismatch while copying rows, returns an empty
                // list, so an error and a reply with no rows look the same to callers.
                var response = new List<T>();
                return response;
            }
        }

        public static object consumeProxyObject(string methodName, string parameters, bool isReponseDataTable = false)
        {
            try
            {
                object response = fmProxy.DoRequest(parameters, methodName, "1", "YOUR-SERVICE-KEY");
                // The raw reply object is returned untouched and parsing is left to the caller.
                return response;
            }

            catch (Exception e)
            {
                // Failure is signalled only by null; the exception itself is dropped.
                return null;
            }
        }

        public static DataTable ToDataTable<T>(List<T> collection) 
        {
            var dt = new DataTable("DataTable");
            // Columns follow the names and order of T's public properties.
            PropertyInfo[] propInfos = typeof(T).GetProperties();
            foreach (PropertyInfo propInfo in propInfos)
            {
                Type columnType = propInfo.PropertyType;
                // Any generic property type is replaced by its first type argument, so an int?
                // property becomes an int column that can still hold DBNull.
                if (columnType.IsGenericType)
                {
                    //is nullable
                    columnType = columnType.GetGenericArguments()[0];
                }
                dt.Columns.Add(propInfo.Name, columnType);
            }
            foreach (T row in collection)
            {
                var dr = dt.NewRow();
                dr.BeginEdit();
                foreach (PropertyInfo propInfo in propInfos)
                {
                    // Null property values are skipped, so the cell stays DBNull.
                    if (propInfo.GetValue(row, null) != null)
                    {
                        dr[propInfo.Name] = propInfo.GetValue(row, null);
                    }
                }
                dr.EndEdit();
                dt.Rows.Add(dr);
            }
            return dt;
        }

        public static List<T> ConvertDataTable<T>(DataTable dt)
        {
            List<T> data = new List<T>();
            foreach (DataRow row in dt.Rows)
            {
                T item = GetItem<T>(row);
                data.Add(item);
            }
            return data;
        }

        public static T GetItem<T>(DataRow dr)
        {
            Type temp = typeof(T);
            // T needs a public parameterless constructor, or CreateInstance throws.
            T obj = Activator.CreateInstance<T>();

            foreach (DataColumn column in dr.Table.Columns)
            {
                foreach (PropertyInfo pro in temp.GetProperties())
                {
                    // Names must match exactly, including case, and unmatched columns or
                    // properties are ignored. DBNull becomes null, which reflection turns into
                    // zero or false for a value-type property. Values are assigned without
                    // conversion, so each column type must fit its property type.
                    if (pro.Name == column.ColumnName && dr[column.ColumnName] != DBNull.Value)
                        pro.SetValue(obj, dr[column.ColumnName], null);
                    else if (pro.Name == column.ColumnName && dr[column.ColumnName] == DBNull.Value)
                        pro.SetValue(obj, null, null);
                }
            }
            return obj;
        }

        public static bool IsValidEmail(string email)
        {
            try
            {
                var addr = new MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                // Null, empty and malformed input all throw in the MailAddress constructor and end
                // here as false.
                return false;
            }
        }

        public static bool IsValidAlphaText(string text)
        {
            // Matches when the text has at least one ASCII letter and no digit, so "San Juan"
            // passes while "abc123", "123" and "ñ" fail; a null text throws from IsMatch.
            Regex ss = new Regex("^\\D*[a-zA-Z]\\D*$");
            if (ss.IsMatch(text))
            {
                return true;
            }
            return false;
        }

    
    }
}
