/*
 * Stores Shape rows in a SQLite table through an async connection, but every method blocks on its
 * task with Wait or Result, so callers get plain synchronous results. The constructor creates the
 * table before any query runs. Rows are looked up by country_code, shape_type and shape_name,
 * though the delete, rename and insert-or-ignore methods match on the name alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Util;
using SQLite;

namespace steeldesign
{
	public class DataBaseConnectionAsync : SQLiteAsyncConnection
	{
		string tag = "SQLiteConnection";

		private Object _synclock = new Object();

		public DataBaseConnectionAsync(string path) : base(path, true)
		{
			
			// Blocks until the Shape table exists, so the query methods can run right after
			// construction.
			this.CreateTableAsync<Shape>().Wait();
		}

		public IEnumerable<Shape> QueryAllshapesAsync(string cc, string sectype)
		{
			return Table<Shape>().Where(s => s.country_code.Equals(cc)).Where(s => s.shape_type.Equals(sectype)).ToListAsync().Result;

		}

		public List<string> QueryAllShapeListAsync(string cc, string sectype)
		{
			var query = Table<Shape>().Where(s => s.country_code.Equals(cc)).Where(s => s.shape_type.Equals(sectype));

			// Sorting happens in memory after the fetch, as ordinary string order, so "W10" comes
			// before "W8".
			return query.ToListAsync().Result.OrderBy(n => n.shape_name).Select(s => s.shape_name).ToList();
		}


		public Shape QuerySectionPropertiesAsync(string cc, string sectype, string shapename)
		{
			var query = Table<Shape>().Where(s => s.country_code.Equals(cc))
										.Where(s => s.shape_type.Equals(sectype))
										.Where(s => s.shape_name.Equals(shapename));
			// With no match this returns a blank Shape; with several matches the last row's fields
			// win. _id, country_code and shape_type are never copied.
			var s1 = new Shape();
			foreach (var s in query.ToListAsync().Result)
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
			InsertAsync(shape).Wait();

		}

		public void DelSecByName(string secname)
		{

			if (secname != null)
			{
				var section = Table<Shape>().Where(shapes => shapes.shape_name.Equals(secname));
				// Removes every row with this name, whatever its library or type; a null name does
				// nothing.
				if (section.CountAsync().Result > 0)
				{
					var sec = section.ToListAsync().Result;
					foreach (var x in sec)
					{
						DeleteAsync(x).Wait();
					}

				}
			}
		}

		public void DelUserdefSections()
		{
			// Only rows whose country_code is the literal "USERDEF" are removed.
			var sections = Table<Shape>().Where(r => r.country_code.Equals("USERDEF"));
			foreach (Shape section in sections.ToListAsync().Result)
			{
				DeleteAsync(section).Wait();

			}

		}

		public void renameshape(string oldName, string newName)
		{
			var shape = Table<Shape>().Where(s => s.shape_name.Equals(oldName));
			if (shape.CountAsync().Result > 0)
			{
				var oldshape = shape.ToListAsync().Result;
				foreach (var x in oldshape)
				{
					// Rows with a zero _id are skipped; matching rows in every library are
					// renamed.
					if (x._id != 0)
					{
						x.shape_name = newName;
						UpdateAsync(x).Wait();
					}

				}
			}

		}

		//Insert or Update Shape
		public void InsertOrUpdateAsync(Shape shape)
		{

			// Matches by library, type and name. Each matching row with a nonzero _id is overwritten
			// with the same incoming values, and shape._id ends up as the last such row's id.
			var qresult = Table<Shape>().Where(s => s.country_code.Equals(shape.country_code)).Where(s => s.shape_type.Equals(shape.shape_type)).Where(s => s.shape_name.Equals(shape.shape_name));
			// Inserts only when no row has the same library, type and name.
			if (qresult.CountAsync().Result > 0)
			{
				var oldshape = qresult.ToListAsync().Result;
				foreach (var x in oldshape)
				{
					if (x._id != 0)
					{
						shape._id = x._id;
						UpdateAsync(shape).Wait();
					}

				}
			}
			else { InsertAsync(shape).Wait(); }

		}



		//Insert or Ignore if Exists
		public void InsertOrIgnoreAsync(Shape shape)
		{

			// Matching is by name alone, so a same-named shape in another library or type blocks
			// the insert.
			var qresult = Table<Shape>().Where(s => s.shape_name.Equals(shape.shape_name));
			if (qresult.CountAsync().Result < 1)
			{
				InsertAsync(shape).Wait();
			}


		}

		/// <summary>
		/// Hides the base Close and blocks until the connection is closed.
		/// </summary>
		public new void Close()
		{
			CloseAsync().Wait();
		}

	}
}
