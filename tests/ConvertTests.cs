/*
 * Checks that two points convert to about 15° E, 42° N, to the decimal places given: one on the
 * central meridian of UTM zone 33, and one in the Gauss-Boaga East zone.
 */
using Interfaces;
using Xunit;

namespace TotalStation.Tests
{
    public class ConvertTests
    {
        [Fact]
        public void UtmAndGaussBoagaGiveWgs84()
        {
            double dLong, dLat;
            TSConvertAngle.ConvertUTMToWGS84(500000, 4649776.22, 33, out dLong, out dLat);
            Assert.Equal(15.0, dLong, 3);
            Assert.Equal(42.0, dLat, 3);

            // Gauss-Boaga fuso Est: meridiano centrale 15 gradi, falsa origine 2520000
            TSConvertAngle.ConvertGaussBoagaToWGS84(2520000, 4650000, 2, out dLong, out dLat);
            Assert.Equal(15.0, dLong, 2);
            Assert.Equal(42.0, dLat, 1);
        }
    }
}
