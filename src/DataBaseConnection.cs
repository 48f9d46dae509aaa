using SQLite;
using Android.Content;
using System.Collections.Generic;
using System.Linq;


namespace steeldesign
{
    public class Shape
    {
        [PrimaryKey, AutoIncrement]
        public int _id { get; set; } 
        public string country_code { get; set; } //AISC, EN, CN, US, IN
        public string shape_name { get; set; } //WF SHAPE etc
        public string shape_type { get; set; } //H, I, T, C, L, Buildup, Tubular, User defined
        public string unit { get; set; } //in, mm (if not SI, imperial)
        public string D {get; set; }
        public string Bt { get; set; }
        public string Bb { get; set; }
        public string Tt { get; set; }
        public string Tb { get; set; }
        public string Tw { get; set; }
        public string Rr {get; set; }

    }

    

    public class DataBaseConnection : SQLiteConnection
    {

        private string tag = "SQLiteConnection";
        private object _synclock = new object();
        public DataBaseConnection(string path)
            : base(path, true)
        {
            // CreateTable adds the table only if it is missing, so opening an existing database
            // keeps its rows.
            CreateTable<Shape>();
        }


        public string[] QuerryAllLibNames()
        {
            //query the country code dictionary as distinct key values in the dictionary
            var g = from x in Table<Shape>()
                    group x by x.country_code into y
                    select y.First();
            // Each group already yields one row per country_code, so this returns each library
            // name once, in whatever order the groups come back.
            var _shapes = from x in g.Distinct() select x;
            List<string> names = new List<string>();
            foreach(Shape s in _shapes)
            {
                names.Add(s.country_code);
            }
            return names.ToArray();
        }


        public IEnumerable<Shape> QueryAllshapes(string cc , string sectype)
        {
        //select all sections given the country code and section type
        //do not directly modify the tables from inside this function

        var shapes = from s in Table<Shape>() where s.country_code.Equals(cc) where s.shape_type.Equals(sectype) select s;
 
        // The query is deferred; it runs again against the current table every time the result is
        // enumerated.
        return shapes;        
        }
    

        public List<string> QueryAllUniqueShapeName(string cc , string sectype)
        {        
            // Distinct keeps the first occurrence of each name, because Addshape allows duplicate
            // rows.
            return QueryAllshapes(cc , sectype).Select(s => s.shape_name).Distinct().ToList();
        }

        public List<string> QueryAllShapeName(string cc , string sectype)
        {        
            return QueryAllshapes(cc , sectype).Select(s => s.shape_name).ToList();
        }

        public Shape QuerySectionProperties(string cc , string sectype , string shapename)
        {
        var shapes = from s in Table<Shape>() where s.country_code.Equals(cc) where s.shape_type.Equals(sectype) where s.shape_name.Equals(shapename) select s;
        // Every matching row overwrites s1 in turn, so the result holds the last row read; with no
        // match the caller gets a new Shape whose fields are all null. country_code, shape_type
        // and _id are never copied.
        Shape s1 = new Shape();
            //should ideally return an IEnumerable<> (ie an estimated table) or shape - but shape here would have been whether ever is first
            foreach(Shape s in shapes)
            {
                    s1.shape_name = s.shape_name;
                    s1.D = s.D;
                    s1.Bt = s.Bt;
                    s1.Bb = s.Bb;
                    s1.Tt = s.Tt;
                    s1.Tb = s.Tb;
                    s1.Tw = s.Tw;
                    s1.Rr = s.Rr;
                    s1.unit = s.unit;
            }
            return s1;
        }



        public void Addshape(Shape shape)
        {
            //insert one row into table. Note the table can now have duplicates.
            Insert(shape);
        }

            public void DelSecByID(long rowID)
            {
                // Only this delete is serialised on _synclock; the other writes take no lock here.
                lock (_synclock)
                {
                    //delete a record with this unique id
                    //should not call this for default database
                    Delete<Shape>(rowID);
                }
            }


            public void DelSecByName(string secname)
            {

                // A null name would match nothing useful, so the call does nothing.
                if (secname != null)
                {
                    var dquery = from r in Table<Shape>() where r.shape_name.Equals(secname) select r; 
                    foreach(Shape s in dquery)
                    {   
                        // This deletes every row with this name across all country codes and shape
                        // types.
                        Delete<Shape>(s._id);
                    }                    
                }
                
            }


            public void DelUserdefSections()
            {
                //delete all custom sections
                //should not call this for default database
                //delete any section.country_code ="USERDEF"
                var dquery = from r in Table<Shape>() where r.country_code.Equals("USERDEF") select r; 
                foreach(Shape s in dquery)
                {   
                    Delete<Shape>(s._id);
                }
            }


            public void renameshape(string oldName , string newName)
            {                
                var shapes = from s in Table<Shape>() where s.shape_name.Equals(oldName) select s;
                if (shapes.Count() > 0)
                {
                    foreach(Shape s in shapes)
                    {
                        // AutoIncrement ids start at 1, so an id of 0 means a row that has not
                        // been stored; such rows are skipped.
                        if(s._id != 0)
                        {
                            s.shape_name = newName;
                            Update(s);
                        }
                    }                    
                }                
            }


            public void InsertOrUpdate(Shape shape)
            {
                //should work to Insert or Update the row if it already existed   
                var existing = from s in Table<Shape>() where s.country_code.Equals(shape.country_code) where s.shape_type.Equals(shape.shape_type) where s.shape_name.Equals(shape.shape_name) select s; 
                // With no row of this library, type and name the shape is inserted as a new row, and
                // its _id is filled in by AutoIncrement.
                if(existing.Count() > 0 )
                {
                    foreach(Shape s in existing)
                    {
                        if(s._id != 0)
                        {
                            //this doesn't create duplicates but just updates the entries    
                            shape._id = s._id;                      
                            Update(shape);
                        }
                    }
                }
                else
                {
                    Insert(shape);
                }
            }
    }
}
