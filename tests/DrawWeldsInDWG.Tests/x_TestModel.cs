using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Tekla.Structures.Drawing;
using Tekla.Structures.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrawWeldsInDWG.Tests
{
	// Model files for the Tekla stand-in: written to a temporary file that TEKLA_MODEL_FILE names.
	static class x_TestModel
	{
		/// <summary>
		/// The sample model is looked up next to the test binaries.
		/// </summary>
		public static readonly string Sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.model");

		// The parts of the sample: base plate 1, stiffener 2 on it, assembly 10.
		public const string Plates =
			"plate 1 20 0,0,10 400,0,10 400,300,10 0,300,10 PROFILE_TYPE=B PROFILE.HEIGHT=20 PROFILE.WIDTH=300\n"
		  + "plate 2 10 200,0,20 200,300,20 200,300,220 200,0,220 PROFILE_TYPE=B PROFILE.HEIGHT=10 PROFILE.WIDTH=200\n"
		  + "assembly 10 1 2\n";

		/// <summary>
		/// The two corner points bound the restriction box that View_ClipsAWeldToItsRestrictionBox
		/// clips against.
		/// </summary>
		public const string TopView = "view top 0,0,0 1,0,0 0,1,0 -50,-50,-50 450,350,300 10";

		public static string Use(string text)
		{
			// Each call writes a fresh file, so paths returned earlier keep their old content. The
			// environment variable is process-wide, which is why tests don't run in parallel.
			string path = Path.GetTempFileName();
			File.WriteAllText(path, text);
			Environment.SetEnvironmentVariable("TEKLA_MODEL_FILE", path);
			return path;
		}

		/// <summary>
		/// Fixed values, so the coordinates the tests expect don't depend on the defaults of
		/// x_Settings.
		/// </summary>
		public static x_Settings Settings()
		{
			x_Settings settings = new x_Settings();
			settings.ShopWeld.Symbol_Height = 2;
			settings.ShopWeld.Symbol_Clearence = 1;
			settings.ShopWeld.Space_Len = 2;
			settings.SiteWeld.Symbol_Height = 2;
			settings.SiteWeld.Symbol_Clearence = 4;
			settings.SiteWeld.Space_Len = 4;
			settings.WeldSectionSing = true;
			return settings;
		}

		// Runs x_Drawer as the main window does and commits the drawing.
		public static string Run(x_Settings settings)
		{
			DrawingHandler handler = new DrawingHandler();
			Drawing drawing = handler.GetActiveDrawing();
			BackgroundWorker worker = new BackgroundWorker() { WorkerReportsProgress = true };
			string result = x_Drawer.Run(new Model(), handler, drawing, settings, worker, 100);
			// A model with no drawing line has no active drawing, so there is nothing to commit.
			if (drawing != null)
			{
				drawing.CommitChanges();
			}
			return result;
		}

		// The drawing objects of a kind in a view, as the model file keeps them.
		public static List<string> Objects(string path, string kind, string view)
		{
			// The closing quote after the view name stops "top" from also matching longer names.
			return File.ReadAllLines(path).Where(l => l.StartsWith(kind + " \"" + view + "\"")).ToList();
		}
	}
}
