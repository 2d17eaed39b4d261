/*
 * Drives x_MainForm end to end on one UI thread that every test shares. WithForm queues a test
 * body onto that thread, opens a fresh form and blocks the test thread until the body finishes,
 * rethrowing any failure there. Click presses a button and pumps messages until the run is over,
 * using a timer to close and record any message boxes the form raises. Results are checked on the
 * controls and, through x_TestModel, in the model file that the run writes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DrawWeldsInDWG.Tests
{
	// The main window as Program.Main opens it (under xvfb-run where there is no display), on one thread
	// for all the tests: Mono's Windows Forms answer a worker only on the first thread that showed a window.
	public class x_MainFormTests
	{
		/// <summary>
		/// Holds test bodies waiting for the UI thread; only the thread started below takes from
		/// it.
		/// </summary>
		static readonly BlockingCollection<Action> fld_uiQueue = new BlockingCollection<Action>();

		static x_MainFormTests()
		{
			// The static constructor runs once, so every test uses this same thread.
			Thread thread = new Thread(() =>
			{
				// as Application.Run does, so that the worker reports back to this thread
				SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
				// GetConsumingEnumerable blocks while the queue is empty, so this loop never ends;
				// IsBackground lets the test process exit anyway.
				foreach (Action action in fld_uiQueue.GetConsumingEnumerable()) action();
			}) { IsBackground = true };
			// Windows Forms expects a single-threaded apartment thread.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		/// <summary>
		/// Exceptions, failed asserts included, are caught on the UI thread and rethrown here with
		/// their full text. done is set after the catch so the wait always ends, and a body that
		/// hangs fails after 60 seconds.
		/// </summary>
		static void WithForm(Action<x_MainForm> act)
		{
			Exception error = null;
			ManualResetEvent done = new ManualResetEvent(false);
			fld_uiQueue.Add(() =>
			{
				try
				{
					// The form is disposed after each body, so every test starts from the default
					// field values.
					using (x_MainForm form = new x_MainForm())
					{
						form.Show();
						act(form);
					}
				}
				catch (Exception e)
				{
					error = e;
				}
				done.Set();
			});
			Assert.True(done.WaitOne(60000), "the window did not answer");
			if (error != null) throw new Exception(error.ToString());
		}

		static T Find<T>(Form form, string name) where T : Control
		{
			// Searches nested controls too, since most sit on tab pages or in group boxes; Single
			// fails when a name is missing or repeated.
			return (T)form.Controls.Find(name, true).Single();
		}

		// Clicks the button and waits for its work; gives the titles of the message boxes it showed (closed here).
		static List<string> Click(x_MainForm form, string button)
		{
			List<string> boxes = new List<string>();
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
				{
					boxes.Add(box.Text);
					box.Close();
				}
			};
			timer.Start();
			Find<Button>(form, button).PerformClick();
			DateTime end = DateTime.Now.AddSeconds(30);
			for (int quiet = 0; quiet < 20 && DateTime.Now < end; )
			{
				Application.DoEvents();
				Thread.Sleep(10);
				// The count restarts whenever fld_create is disabled, so the loop ends only after
				// 20 polls in a row, about 200 ms, with the worker finished. A refused click never
				// disables the button, so the loop ends after those first 20 polls.
				quiet = Find<Button>(form, "fld_create").Enabled ? quiet + 1 : 0;
			}
			timer.Stop();
			return boxes;
		}

		static IEnumerable<PictureBox> Pictures(Control control)
		{
			// Recurses through every nested control, so the pictures inside the group boxes are
			// found.
			return control.Controls.OfType<PictureBox>().Concat(control.Controls.Cast<Control>().SelectMany(Pictures));
		}

		[Theory]
		[InlineData("RUSSIAN", "Сварные швы 20.1", "Выполнить", "Удалить сварку", "Отмена", "Готов", "Параметры")]
		[InlineData("ENGLISH", "Welds 20.1", "Create", "Delete welds", "Cancel", "Ready", "Properties")]
		public void Start_ShowsEverySettingInTheLanguageOfTekla(string language, string title, string create, string delete, string cancel, string status, string page)
		{
			// Set before WithForm because the form reads the language in its constructor. It is
			// cleared in finally so that later tests, which expect English captions, see it unset.
			Environment.SetEnvironmentVariable("XS_LANGUAGE", language);
			try
			{
				WithForm(form =>
				{
					Assert.Equal(title, form.Text);
					Assert.Equal(new[] { create, delete, cancel, status, page }, new[] { Find<Button>(form, "fld_create").Text
						, Find<Button>(form, "fld_delete").Text, Find<Button>(form, "fld_cancel").Text
						, Find<Label>(form, "fld_status").Text.Trim(), Find<TabControl>(form, "fld_tabControl").TabPages[1].Text });
					foreach (string name in new[] { "fld_weldSizeDef", "fld_shopDraw", "fld_shopSing", "fld_siteDraw", "fld_siteSing", "fld_length"
						, "fld_textRef", "fld_sectionSing", "fld_shopHeight", "fld_shopClearence", "fld_shopSpaceLen", "fld_siteHeight"
						, "fld_siteClearence", "fld_siteSpaceLen" })
					{
						Assert.NotEmpty(Find<Control>(form, name).Text);
					}
					Assert.Equal(4, Find<ComboBox>(form, "fld_weldPrefix").Items.Count);
					Assert.Equal(14, Find<ComboBox>(form, "fld_color").Items.Count);
					Assert.Equal("standard", Find<TextBox>(form, "fld_textAttr").Text);
					// One picture per weld group box, shop and site.
					Assert.Equal(2, Pictures(form).Count(p => p.Image != null));
				});
			}
			finally
			{
				Environment.SetEnvironmentVariable("XS_LANGUAGE", null);
			}
		}

		[Fact]
		public void Create_DrawsTheWeldsIntoTheDrawing()
		{
			string path = x_TestModel.Use(File.ReadAllText(x_TestModel.Sample));
			WithForm(form =>
			{
				Assert.Empty(Click(form, "fld_create"));
				// A value above 0 shows that the worker's reports reached the UI thread through
				// the synchronization context.
				Assert.True(Find<ProgressBar>(form, "fld_progressBar").Value > 0);
				Assert.Equal("Ready", Find<Label>(form, "fld_status").Text.Trim());
			});
			// Read back after WithForm from the temporary model file the run wrote to.
			Assert.Equal(2, x_TestModel.Objects(path, "polygon", "front").Count);
			Assert.Equal(3, x_TestModel.Objects(path, "text", "top").Count);
		}

		[Fact]
		public void DeleteWelds_RemovesTheDrawnWelds()
		{
			// The two lines in the top view differ only in their arrowhead attributes.
			string path = x_TestModel.Use(File.ReadAllText(x_TestModel.Sample)
				+ "line \"top\" StartPoint=0,0,0 EndPoint=10,0,0 Attributes.Arrowhead.Width=1.23 Attributes.Arrowhead.Height=4.56\n"
				+ "line \"top\" StartPoint=0,0,0 EndPoint=10,0,0\n");
			WithForm(form => Assert.Empty(Click(form, "fld_delete")));
			// Exactly one of them is left, and it is the plain one without the 4.56 height.
			Assert.DoesNotContain("4.56", Assert.Single(x_TestModel.Objects(path, "line", "top")));
		}

		[Fact]
		public void ASizeThatIsNotANumber_IsRefusedAndNothingIsDrawn()
		{
			string path = x_TestModel.Use(File.ReadAllText(x_TestModel.Sample));
			WithForm(form =>
			{
				Find<TextBox>(form, "fld_siteClearence").Text = "4,5";
				// Exactly one box appears, titled with the form caption: the refusal from
				// ReadDouble, with no run started.
				Assert.Equal(new[] { "Welds 20.1" }, Click(form, "fld_create"));
			});
			// The model file is unchanged because RunDrawer returns before the worker starts.
			Assert.Equal(File.ReadAllText(x_TestModel.Sample), File.ReadAllText(path));
		}

		[Fact]
		public void Cancel_ClosesTheWindow()
		{
			WithForm(form =>
			{
				Find<Button>(form, "fld_cancel").PerformClick();
				// Close may dispose the form or only hide it, so either state passes.
				Assert.True(form.IsDisposed || !form.Visible);
			});
		}
	}
}
