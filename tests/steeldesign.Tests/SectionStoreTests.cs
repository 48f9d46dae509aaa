/*
 * Runs the section library store against a SQLite file that each test instance creates and that
 * Dispose deletes. DataBaseConnection and DataBaseConnectionAsync are both driven through adding,
 * listing, insert-or-update, renaming and deleting shapes. A row is told apart by library, shape
 * type and name, and a name may repeat. A lookup of a repeated name returns the later row. The
 * async class is also closed from a worker thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace steeldesign.Tests
{
    /// <summary>The section library store on a temporary SQLite file.</summary>
    public class SectionStoreTests : IDisposable
    {
        /// <summary>
        /// A GUID in the file name keeps the rows of each test instance apart.
        /// </summary>
        readonly string file = Path.Combine(Path.GetTempPath(), "sections-" + Guid.NewGuid().ToString("N") + ".db3");

        /// <summary>
        /// Only library, type, name, unit and D are set; D differs per row so a query shows which
        /// row it returned.
        /// </summary>
        static Shape S(string lib, string type, string name, string d) =>
            new Shape { country_code = lib, shape_type = type, shape_name = name, unit = "mm", D = d };

        public void Dispose() => File.Delete(file);

        [Fact]
        public void SyncCallsListAddChangeAndDelete()
        {
            using (var db = new DataBaseConnection(file))
            {
                db.Addshape(S("AISC", "W", "W2", "1"));
                db.Addshape(S("AISC", "W", "W1", "2"));
                db.Addshape(S("AISC", "W", "W1", "3"));
                db.Addshape(S("AISC", "C", "C1", "4"));
                db.Addshape(S("USERDEF", "W", "U1", "5"));

                // OrderBy makes the checks independent of the store's row order.
                Assert.Equal(new[] { "AISC", "USERDEF" }, db.QuerryAllLibNames().OrderBy(n => n));
                Assert.Equal(new[] { "W1", "W1", "W2" }, db.QueryAllShapeName("AISC", "W").OrderBy(n => n));
                // The plain list keeps both W1 rows; the unique list has one.
                Assert.Equal(new[] { "W1", "W2" }, db.QueryAllUniqueShapeName("AISC", "W").OrderBy(n => n));
                Assert.Equal("3", db.QuerySectionProperties("AISC", "W", "W1").D);
                // A miss in another type gives a Shape whose shape_name is null, not a null Shape.
                Assert.Null(db.QuerySectionProperties("AISC", "C", "W1").shape_name);

                // An existing (library, type, name) row gets the new D; W3 is added as a new row.
                db.InsertOrUpdate(S("AISC", "W", "W2", "9"));
                db.InsertOrUpdate(S("AISC", "W", "W3", "7"));
                db.InsertOrUpdate(S("AISC", "C", "W2", "6")); // the same name in another type is a row of its own
                Assert.Equal("9", db.QuerySectionProperties("AISC", "W", "W2").D);
                Assert.Equal("6", db.QuerySectionProperties("AISC", "C", "W2").D);
                Assert.Equal(new[] { "W1", "W1", "W2", "W3" }, db.QueryAllShapeName("AISC", "W").OrderBy(n => n));

                db.renameshape("W3", "W4");
                Assert.Equal("7", db.QuerySectionProperties("AISC", "W", "W4").D);
                Assert.DoesNotContain("W3", db.QueryAllShapeName("AISC", "W"));

                var c1 = db.QueryAllshapes("AISC", "C").Single(x => x.shape_name == "C1");
                db.DelSecByID(c1._id);
                Assert.Equal(new[] { "W2" }, db.QueryAllShapeName("AISC", "C"));

                db.DelSecByName("W1");
                Assert.Equal(new[] { "W2", "W4" }, db.QueryAllShapeName("AISC", "W").OrderBy(n => n));

                // Deleting the user-defined sections empties USERDEF, so it leaves the library
                // list.
                db.DelUserdefSections();
                Assert.Equal(new[] { "AISC" }, db.QuerryAllLibNames());
            }
        }

        [Fact]
        public void AsyncCallsListAddChangeAndDelete()
        {
            var db = new DataBaseConnectionAsync(file);
            // No OrderBy here, so the async list must come back in name order: a, a, b from rows
            // added as b, a, a.
            Func<string[]> names = () => db.QueryAllShapeListAsync("AISC", "W").ToArray();
            db.Addshape(S("AISC", "W", "b", "1"));
            db.Addshape(S("AISC", "W", "a", "2"));
            db.Addshape(S("USERDEF", "W", "u", "4"));
            db.Addshape(S("AISC", "W", "a", "3")); // a later row of the same name
            Assert.Single(db.QueryAllshapesAsync("USERDEF", "W"));

            Assert.Equal(new[] { "a", "a", "b" }, names());
            Assert.Equal("3", db.QuerySectionPropertiesAsync("AISC", "W", "a").D);
            Assert.Null(db.QuerySectionPropertiesAsync("AISC", "C", "a").shape_name);

            // The existing b row keeps D = 1; only c is added.
            db.InsertOrIgnoreAsync(S("AISC", "W", "b", "8"));
            db.InsertOrIgnoreAsync(S("AISC", "W", "c", "5"));
            Assert.Contains("c", names());
            Assert.Equal("1", db.QuerySectionPropertiesAsync("AISC", "W", "b").D);

            db.InsertOrUpdateAsync(S("AISC", "W", "b", "9"));
            db.InsertOrUpdateAsync(S("AISC", "W", "e", "6"));
            db.InsertOrUpdateAsync(S("EN", "W", "b", "7"));
            Assert.Equal("9", db.QuerySectionPropertiesAsync("AISC", "W", "b").D);
            Assert.Equal("7", db.QuerySectionPropertiesAsync("EN", "W", "b").D);
            Assert.Contains("e", names());

            db.renameshape("c", "d");
            Assert.Equal("5", db.QuerySectionPropertiesAsync("AISC", "W", "d").D);

            db.DelSecByName("a");
            Assert.Equal(new[] { "b", "d", "e" }, names());

            db.DelUserdefSections();
            Assert.Empty(db.QueryAllshapesAsync("USERDEF", "W"));
        }

        [Fact]
        public void AsyncCloseReturnsAndClosesTheConnection()
        {
            var db = new DataBaseConnectionAsync(file);
            var connection = db.GetConnection();
            // Close must return within five seconds on a worker thread; afterwards the connection
            // fetched before it has a null Handle.
            Assert.True(Task.Run(db.Close).Wait(5000));
            Assert.Null(connection.Handle);
        }
    }
}
