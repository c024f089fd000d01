/*
 * Loads the shape and material databases in each test's constructor and asserts that loading
 * reports nothing. The tests then look up sections and grades by name. They check the values read,
 * the types returned, how name case is treated, and that unknown names or the wrong material type
 * return null.
 */
using IXRARIX.Data.Materials;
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
            Assert.Empty(MaterialDatabase.LoadDatabase());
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
            // The stored thickness is 0.116, not the nominal 0.125 in the name.
            Assert.Equal(0.116, hss.Thickness);
        }

        [Fact]
        public void GradesAreFoundByShortName()
        {
            Assert.Equal(65.0, MaterialDatabase.DB.FromShortName<Steel>("A992").Fu);
            // The lower-case "a500 gr b" is found, so short-name lookup ignores case.
            Assert.Equal(58.0, MaterialDatabase.DB.FromShortName<Steel>("a500 gr b").Fu);
            Assert.Equal(0.900, MaterialDatabase.DB.FromShortName<Lumber>("Douglas Fir-Larch No.2").Fb);
        }

        [Fact]
        public void UnknownNamesFindNothing()
        {
            Assert.Null(ShapeDatabase.DB.FindShape("W99x999", true, true));
            Assert.Null(ShapeDatabase.DB.FindShape("w4x13"));
            Assert.Null(MaterialDatabase.DB.FromShortName<Steel>("A9999"));
            // A lumber grade requested as Steel returns null, so the type argument filters the
            // lookup.
            Assert.Null(MaterialDatabase.DB.FromShortName<Steel>("Hem-Fir No.2"));
        }
    }
}
