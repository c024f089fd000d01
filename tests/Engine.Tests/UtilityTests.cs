/*
 * Checks the XElement reading helpers: a missing required value throws an exception whose message
 * names the element, and a missing optional one gives null or the default passed in.
 */
using System;
using System.Xml.Linq;
using IXRARIX.Core.Utility;
using Xunit;

namespace IXRARIX.Tests
{
    public class UtilityTests
    {
        /// <summary>
        /// Only SDS and ProjectName are present, so every other name asked for is missing.
        /// </summary>
        private static readonly XElement Criteria = XElement.Parse(
            "<DesignCriteria><SDS>0.5</SDS><ProjectName>Job 1</ProjectName></DesignCriteria>");

        [Fact]
        public void RequiredXmlValueThatIsMissingThrowsNamingIt()
        {
            Assert.Equal(0.5, Criteria.ParseDouble("SDS"));
            var e = Assert.ThrowsAny<Exception>(() => Criteria.ParseDouble("SeismicType5"));
            Assert.Contains("SeismicType5", e.Message);
            e = Assert.ThrowsAny<Exception>(() => XML.ParseString(Criteria, "Billing", optional: false));
            Assert.Contains("Billing", e.Message);
        }

        [Fact]
        public void OptionalXmlValueThatIsMissingGivesItsDefault()
        {
            Assert.Equal("Job 1", Criteria.ParseString("ProjectName", true));
            Assert.Null(Criteria.ParseString("Billing", true));
            Assert.Null(Criteria.ParseNullDouble("Thickness"));
            // The missing SDC gives back the default passed, Friday.
            Assert.Equal(DayOfWeek.Friday, Criteria.ParseEnum("SDC", DayOfWeek.Friday, true));
        }
    }
}
