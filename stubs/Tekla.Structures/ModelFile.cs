// Stand-in for the Tekla Structures API: the open model and its active drawing, read from the plain
// text file that the environment variable TEKLA_MODEL_FILE names (format: README.md, "The model file").
// One object a line; '#' starts a comment line; points are x,y,z; Name=value tokens set members.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Tekla.Structures.Drawing;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace Tekla.Structures
{
	internal class ModelFile
	{
		public const string Variable = "TEKLA_MODEL_FILE";
		static readonly string[][] Order = {
			new[] { "beam", "plate" }, new[] { "assembly", "weld", "polygonweld" }, new[] { "drawing" },
			new[] { "view" }, new[] { "line", "polygon", "circle", "text" } };

		static ModelFile fld_open;

		readonly string fld_path;
		string fld_text;
		readonly List<string> fld_modelLines = new List<string>();
		internal readonly Dictionary<int, ModelObject> Objects = new Dictionary<int, ModelObject>();
		internal Tekla.Structures.Drawing.Drawing Drawing;

		// The file as it is now; read again when it has changed since it was read or written here.
		internal static ModelFile Open()
		{
			string path = Environment.GetEnvironmentVariable(Variable);
			string text = string.IsNullOrEmpty(path) ? "" : File.ReadAllText(path);
			// A changed file makes a new ModelFile: objects added by ModelObject.Insert and
			// drawing changes not yet committed stay with the old one, which Model and
			// DrawingHandler instances made earlier keep using.
			if (fld_open == null || fld_open.fld_path != path || fld_open.fld_text != text)
			{
				fld_open = new ModelFile(path, text);
			}
			return fld_open;
		}

		ModelFile(string path, string text)
		{
			fld_path = path;
			fld_text = text;
			List<List<string>> lines = new List<List<string>>();
			foreach (string line in text.Split('\n'))
			{
				List<string> tokens = Tokens(line);
				if (tokens.Count == 0) continue;
				if (tokens[0].StartsWith("#"))
				{
					fld_modelLines.Add(line.TrimEnd('\r'));
					continue;
				}
				if (!Array.Exists(Order, kinds => Array.IndexOf(kinds, tokens[0]) >= 0))
				{
					throw new FormatException("Unknown line in the model file: " + line);
				}
				lines.Add(tokens);
				if (Array.IndexOf(Order[4], tokens[0]) < 0) fld_modelLines.Add(line.TrimEnd('\r'));
			}
			foreach (string[] kinds in Order)
			{
				foreach (List<string> tokens in lines)
				{
					if (Array.IndexOf(kinds, tokens[0]) >= 0) Read(tokens);
				}
			}
		}

		void Read(List<string> tokens)
		{
			List<string> args = new List<string>();
			Dictionary<string, string> named = new Dictionary<string, string>();
			for (int i = 1; i < tokens.Count; i++)
			{
				int eq = tokens[i].IndexOf('=');
				if (eq > 0) named[tokens[i].Substring(0, eq)] = tokens[i].Substring(eq + 1);
				else args.Add(tokens[i]);
			}
			switch (tokens[0])
			{
				case "beam":
					Beam beam = new Beam(ToPoint(args[1]), ToPoint(args[2])) { Height = ToDouble(args[3]), Width = ToDouble(args[4]) };
					AddPart(beam, args[0], named);
					break;
				case "plate":
					ContourPlate plate = new ContourPlate() { Thickness = ToDouble(args[1]) };
					for (int i = 2; i < args.Count; i++) plate.Contour.AddContourPoint(new ContourPoint(ToPoint(args[i]), null));
					AddPart(plate, args[0], named);
					break;
				case "assembly":
					Model.Assembly assembly = new Model.Assembly() { MainPart = (Model.Part)Objects[int.Parse(args[1])] };
					for (int i = 2; i < args.Count; i++) assembly.Secondaries.Add(Objects[int.Parse(args[i])]);
					Add(assembly, args[0]);
					break;
				case "weld":
				case "polygonweld":
					BaseWeld weld;
					if (tokens[0] == "weld")
					{
						weld = new Weld() { StartPoint = ToPoint(args[3]), EndPoint = ToPoint(args[4]) };
					}
					else
					{
						PolygonWeld pWeld = new PolygonWeld();
						for (int i = 3; i < args.Count; i++) pWeld.ModelPoints.Add(ToPoint(args[i]));
						weld = pWeld;
					}
					weld.MainObject = Objects[int.Parse(args[1])];
					weld.SecondaryObject = Objects[int.Parse(args[2])];
					foreach (KeyValuePair<string, string> pair in named) Set(weld, pair.Key, pair.Value);
					Add(weld, args[0]);
					break;
				case "drawing":
					if (args[0] == "assembly") Drawing = new AssemblyDrawing() { AssemblyIdentifier = new Identifier(int.Parse(args[1])) };
					else if (args[0] == "ga") Drawing = new GADrawing();
					else Drawing = new Tekla.Structures.Drawing.Drawing();
					Drawing.File = this;
					break;
				case "view":
					if (Drawing == null) break;
					View view = new View() { Name = args[0], File = this, Selected = args.Contains("selected") };
					view.DisplayCoordinateSystem = new CoordinateSystem(ToPoint(args[1]), new Vector(ToPoint(args[2])), new Vector(ToPoint(args[3])));
					view.ViewCoordinateSystem = view.DisplayCoordinateSystem;
					view.RestrictionBox = new AABB(ToPoint(args[4]), ToPoint(args[5]));
					view.Attributes.Scale = ToDouble(args[6]);
					Drawing.Views.Add(view);
					break;
				default:
					View owner = Drawing == null ? null : Drawing.Views.Find(v => v.Name == args[0]);
					if (owner == null) throw new FormatException("No view " + args[0] + " for: " + string.Join(" ", tokens));
					DrawingObject obj = New(tokens[0], owner);
					foreach (KeyValuePair<string, string> pair in named) Set(obj, pair.Key, pair.Value);
					owner.Objects.Add(obj);
					break;
			}
		}

		void AddPart(Model.Part part, string id, Dictionary<string, string> properties)
		{
			foreach (KeyValuePair<string, string> pair in properties) part.Properties[pair.Key] = pair.Value;
			Add(part, id);
		}

		void Add(ModelObject obj, string id)
		{
			obj.Identifier = new Identifier(int.Parse(id));
			obj.File = this;
			Objects.Add(obj.Identifier.ID, obj);
		}

		// Writes the model lines as they were read, then the drawing objects of each view.
		internal void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (string line in fld_modelLines) text.Append(line).Append('\n');
			if (Drawing != null)
			{
				foreach (View view in Drawing.Views)
				{
					foreach (DrawingObject obj in view.Objects) text.Append(Write(obj)).Append('\n');
				}
			}
			fld_text = text.ToString();
			File.WriteAllText(fld_path, fld_text);
		}

		internal static DrawingObject Copy(DrawingObject obj)
		{
			DrawingObject copy = New(obj.GetType().Name.ToLowerInvariant(), obj.View);
			List<string> tokens = Tokens(Write(obj));
			foreach (string token in tokens.GetRange(2, tokens.Count - 2))
			{
				int eq = token.IndexOf('=');
				Set(copy, token.Substring(0, eq), token.Substring(eq + 1));
			}
			return copy;
		}

		static DrawingObject New(string kind, ViewBase view)
		{
			switch (kind)
			{
				case "line": return new Tekla.Structures.Drawing.Line(view, null, null);
				case "polygon": return new Tekla.Structures.Drawing.Polygon(view, null);
				case "circle": return new Circle(view, null, 0);
				case "text": return new Text(view, null, null);
			}
			throw new FormatException("Unknown drawing object: " + kind);
		}

		// kind view Member=value ... for every value the object holds.
		static string Write(DrawingObject obj)
		{
			StringBuilder line = new StringBuilder(obj.GetType().Name.ToLowerInvariant());
			line.Append(' ').Append(Quote(((View)obj.View).Name));
			WriteMembers(obj, "", line);
			return line.ToString();
		}

		static void WriteMembers(object obj, string prefix, StringBuilder line)
		{
			foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			{
				if (field.DeclaringType == typeof(DrawingObject)) continue;
				object value = field.GetValue(obj);
				if (value == null) continue;
				if (field.FieldType.IsClass && field.FieldType != typeof(string) && !(value is Point) && !(value is PointList))
				{
					WriteMembers(value, prefix + field.Name + ".", line);
					continue;
				}
				line.Append(' ').Append(prefix).Append(field.Name).Append('=').Append(Format(value));
			}
		}

		static string Format(object value)
		{
			if (value is string) return Quote((string)value);
			if (value is double) return ((double)value).ToString("R", CultureInfo.InvariantCulture);
			Point p = value as Point;
			if (p != null) return Format(p.X) + "," + Format(p.Y) + "," + Format(p.Z);
			PointList list = value as PointList;
			if (list != null) return string.Join(";", list.ConvertAll(Format).ToArray());
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		// Sets the field or property that the dotted path names.
		static void Set(object obj, string path, string value)
		{
			string[] names = path.Split('.');
			for (int i = 0; ; i++)
			{
				Type type = obj.GetType();
				FieldInfo field = type.GetField(names[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				PropertyInfo property = field == null ? type.GetProperty(names[i]) : null;
				if (field == null && property == null) throw new FormatException("No " + path + " in " + type.Name);
				Type memberType = field != null ? field.FieldType : property.PropertyType;
				if (i < names.Length - 1)
				{
					obj = field != null ? field.GetValue(obj) : property.GetValue(obj, null);
					continue;
				}
				object parsed = Parse(memberType, value);
				if (field != null) field.SetValue(obj, parsed);
				else property.SetValue(obj, parsed, null);
				return;
			}
		}

		static object Parse(Type type, string value)
		{
			if (type == typeof(string)) return value;
			if (type == typeof(double)) return ToDouble(value);
			if (type == typeof(Point)) return ToPoint(value);
			if (type.IsEnum) return Enum.Parse(type, value);
			if (type == typeof(PointList))
			{
				PointList list = new PointList();
				foreach (string p in value.Split(';')) list.Add(ToPoint(p));
				return list;
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		static double ToDouble(string s) { return double.Parse(s, CultureInfo.InvariantCulture); }

		static Point ToPoint(string s)
		{
			string[] xyz = s.Split(',');
			return new Point(ToDouble(xyz[0]), ToDouble(xyz[1]), ToDouble(xyz[2]));
		}

		static string Quote(string s)
		{
			return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		// Splits at white space outside "quotes"; \ escapes a character inside them.
		static List<string> Tokens(string line)
		{
			List<string> tokens = new List<string>();
			StringBuilder token = new StringBuilder();
			bool quoted = false, any = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (quoted)
				{
					if (c == '\\' && i + 1 < line.Length) token.Append(line[++i]);
					else if (c == '"') quoted = false;
					else token.Append(c);
				}
				else if (c == '"') { quoted = true; any = true; }
				else if (char.IsWhiteSpace(c))
				{
					if (any || token.Length > 0) tokens.Add(token.ToString());
					token.Clear();
					any = false;
				}
				else token.Append(c);
			}
			if (any || token.Length > 0) tokens.Add(token.ToString());
			return tokens;
		}
	}
}
