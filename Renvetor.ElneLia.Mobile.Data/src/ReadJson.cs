/*
 * Reads JSON layout documents embedded as manifest resources in this assembly and returns each one
 * as a single string, with one static method per layout. Each method finds the assembly through
 * the ReadJson type, opens the named resource stream and reads it to the end. Any exception is
 * rethrown as an ArgumentNullException.
 */
using System;
using System.IO;
using System.Reflection;

namespace Renvetor.ElneLia.Mobile.Data
{
    public class ReadJson
    {
        /// <summary>
        /// A private constructor keeps callers on the static members.
        /// </summary>
        private ReadJson()
        {

        }

        public static string ReadMonthlyPaymentJson()
        {
            try
            {
                var executingAssembly = typeof(ReadJson).GetTypeInfo().Assembly;
                // If the name matches no embedded resource, this returns null, the StreamReader
                // constructor then throws, and the catch below handles it.
                Stream jsonpath = executingAssembly.GetManifestResourceStream("Renvetor.ElneLia.Mobile.Data.JsonFile.MonthlyPaymentCalculatorLayout.json");
                string jsondata = string.Empty;
                // Disposing the reader also closes the resource stream.
                using (StreamReader r = new StreamReader(jsonpath))
                {
                    jsondata = r.ReadToEnd();
                }
                return jsondata;
            }
            catch (Exception ex)
            {
                // The original exception is not attached as an inner exception, so its type and
                // stack trace are lost.
                throw new ArgumentNullException(ex.Message);
            }
        }

        public static string NewRefinanceCalculatorLayoutJson()
        {
            try
            {
                var executingAssembly = typeof(ReadJson).GetTypeInfo().Assembly;
                Stream jsonpath = executingAssembly.GetManifestResourceStream("Renvetor.ElneLia.Mobile.Data.JsonFile.NewRefinanceCalculatorLayout.json");
                string jsondata = string.Empty;
                using (StreamReader r = new StreamReader(jsonpath))
                {
                    jsondata = r.ReadToEnd();
                }
                return jsondata;
            }
            catch (Exception ex)
            {
                throw new ArgumentNullException(ex.Message);
            }
        }

        /// <summary>
        /// Follows the same steps as ReadMonthlyPaymentJson; only the resource name differs.
        /// </summary>
        public static string RentBuyCalculatorLayoutJson()
        {
            try
            {
                var executingAssembly = typeof(ReadJson).GetTypeInfo().Assembly;
                Stream jsonpath = executingAssembly.GetManifestResourceStream("Renvetor.ElneLia.Mobile.Data.JsonFile.RentBuyCalculatorLayout.json");
                string jsondata = string.Empty;
                using (StreamReader r = new StreamReader(jsonpath))
                {
                    jsondata = r.ReadToEnd();
                }
                return jsondata;
            }
            catch (Exception ex)
            {
                throw new ArgumentNullException(ex.Message);
            }
        }
    }
}
