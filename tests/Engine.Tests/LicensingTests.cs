using IXRARIX.Licensing;
using Xunit;

namespace IXRARIX.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void SimpleEncryptRoundTripsTheLicenceText()
        {
            const string text = "Engineer=Jane Doe;Company=ACME;Expires=2027-01-31";
            string coded = new SimpleEncrypt("phrase").Encode(text);
            Assert.NotEqual(text, coded);
            Assert.Equal(text, new SimpleEncrypt("phrase").Decode(coded));
            Assert.NotEqual(text, new SimpleEncrypt("other").Decode(coded));
        }
    }
}
