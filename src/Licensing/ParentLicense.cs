/*
 * Reads a design-criteria XML file and reports whether it carries a valid parent license. The file
 * must name an engineer or a company, and its OPS value must match a constant that alternates with
 * the parity of the current day of the month. Every failure, including load or parse errors,
 * yields false and is logged rather than thrown.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;

namespace IXRARIX.Licensing
{
    public class ParentLicense
    {
        public static bool FindLicense(string xmlPath)
        {
            bool found = false;
            try
            {
                // The extension check ignores case because the path is upper-cased first; any
                // other path skips loading and returns false.
                if (xmlPath != null && xmlPath.ToUpper().Contains(".XML"))
                {
                    XDocument xmlDoc = XDocument.Load(xmlPath);
                    if (xmlDoc != null)
                    {
                        // Single requires exactly one DesignCriteria element; none or several
                        // throw and end up in the catch below.
                        XElement criteria = xmlDoc.Descendants("DesignCriteria").Single();
                        if (criteria != null)
                        {
                            XML.ParseBool(criteria, "IsTrial");
                            string name = XML.ParseString(criteria, "EngineerName", true) ?? "";
                            string company = XML.ParseString(criteria, "EngineerCompany", true) ?? "";
                            // Either field alone is enough; with both empty the result stays
                            // false.
                            if (!string.IsNullOrEmpty(name) || !string.IsNullOrEmpty(company))
                            {
                                var email = XML.ParseString(criteria, "EngineerEmail", true);
                                int secret = XML.ParseInt(criteria, "OPS");
                                // For example, on the 14th the value must be 941 and on the 15th
                                // it must be 1164, so a file accepted today may be rejected
                                // tomorrow.
                                if (DateTime.Now.Day % 2 == 0)
                                {
                                    found = (secret == 941);
                                }
                                else
                                {
                                    found = (secret == 1164);
                                }

                                if (found)
                                {
                                    new LicenseeResult(LicenseType.SingleUser, company, name, email, 0, DateTime.Today.AddMonths(1), false, ProductLevel.Advanced);
                                }
                            }
                            return found;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                found = false;
                // Only the message is logged, and the method still returns a plain false.
                Log.Error("Failed to parse parent license info, " + ex.Message);
            }
            return found;
        }
    }
}
