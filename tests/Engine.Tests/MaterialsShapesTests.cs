using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using Xunit;

namespace IXRARIX.Tests
{
    public class MaterialsShapesTests
    {
        public MaterialsShapesTests()
        {
            Assert.Empty(ShapeDatabase.LoadDatabase(false));
        }

        [Fact]
        public void ShapesAreFoundByTheNamesTheXmlReadersPass()
        {
            // The readers take kdes of an I-shape or channel for T = d - 2·kdes.
            var w = Assert.IsAssignableFrom<I_IShape>(ShapeDatabase.DB.FindShape("W18X35", true, true));
            Assert.Equal(0.827, w.Kdes);
            Assert.Equal(17.7, w.Depth);
            var c = Assert.IsAssignableFrom<IChannel>(ShapeDatabase.DB.FindShape("C10x15.3", true, true));
            Assert.Equal(1.00, c.Kdes);
            Assert.IsType<DB_WShape>(ShapeDatabase.DB.FindShape("W4x13"));
            var hss = Assert.IsType<DB_RectangularTube>(ShapeDatabase.DB.FindShape("HSS2x2x.125", true, true));
            Assert.Equal(0.116, hss.Thickness);
        }

        [Fact]
        public void UnknownNamesFindNothing()
        {
            Assert.Null(ShapeDatabase.DB.FindShape("W99x999", true, true));
            Assert.Null(ShapeDatabase.DB.FindShape("w4x13"));
        }
    }
}
