/*
 * Shows a two-tab dialog for weld marking options and runs x_Drawer.Run on a BackgroundWorker
 * against the active drawing. Create and Delete both go through RunDrawer and differ only in the
 * DeleteOnly flag. RunDrawer reads and checks the fields into x_Settings, keeps the drawing in
 * fld_drawing, disables both buttons and starts the worker. The completion handler runs back on
 * the UI thread. It reports an error, or commits that same drawing and shows any returned text,
 * and then enables the buttons again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Tekla.Structures;
using Tekla.Structures.Drawing;
using Tekla.Structures.Model;


namespace DrawWeldsInDWG
{
	class x_MainForm : Form
	{
		string fld_lng = "";

		TabControl fld_tabControl;
		TextBox fld_weldSizeDef;
		CheckBox fld_shopDraw, fld_shopSing, fld_siteDraw, fld_siteSing;
		ComboBox fld_weldPrefix;
		CheckBox fld_length, fld_textRef, fld_sectionSing;
		TextBox fld_textAttr;
		ComboBox fld_color;
		TextBox fld_shopHeight, fld_shopClearence, fld_shopSpaceLen;
		TextBox fld_siteHeight, fld_siteClearence, fld_siteSpaceLen;
		Button fld_create, fld_delete, fld_cancel;
		ProgressBar fld_progressBar;
		Label fld_status;
		BackgroundWorker fld_worker;

		/// <summary>
		/// Set by RunDrawer and read by Worker_RunWorkerCompleted, which skips the commit when it
		/// is null.
		/// </summary>
		Drawing fld_drawing;

		//-----------------------------------------------------------------
		public x_MainForm()
		{
			// Must come before InitializeComponent, because every caption is looked up with
			// fld_lng while the controls are created; ReadDouble also checks it to pick its
			// message.
			TeklaStructuresSettings.GetAdvancedOption("XS_LANGUAGE", ref fld_lng);
			InitializeComponent();
		}

		//-----------------------------------------------------------------
		void InitializeComponent()
		{
			Text = x_TextList.Сварные_швы(fld_lng);
			ClientSize = new Size(420, 390);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;

			fld_tabControl = new TabControl() { Name = "fld_tabControl", Location = new Point(8, 8), Size = new Size(404, 290) };
			TabPage pageWelds = new TabPage(x_TextList.Сварка(fld_lng)) { Name = "fld_pageWelds" };
			TabPage pageProperties = new TabPage(x_TextList.Параметры(fld_lng)) { Name = "fld_pageProperties" };
			fld_tabControl.TabPages.Add(pageWelds);
			fld_tabControl.TabPages.Add(pageProperties);
			Controls.Add(fld_tabControl);

			//------ Сварка ------
			AddLabel(pageWelds, x_TextList.Размер_катета_по_умолчанию(fld_lng), 8, 14, 250);
			fld_weldSizeDef = AddTextBox(pageWelds, "fld_weldSizeDef", "0", 270, 10);

			fld_shopDraw = AddCheckBox(pageWelds, "fld_shopDraw", x_TextList.Заводская_сварка(fld_lng), 8, 44, true);
			fld_shopSing = AddCheckBox(pageWelds, "fld_shopSing", x_TextList.Подписывать_сварку(fld_lng), 200, 44, true);
			fld_siteDraw = AddCheckBox(pageWelds, "fld_siteDraw", x_TextList.Монтажная_сварка(fld_lng), 8, 74, true);
			fld_siteSing = AddCheckBox(pageWelds, "fld_siteSing", x_TextList.Подписывать_сварку(fld_lng), 200, 74, true);

			// Что ставится перед катетом: x_WeldParser.PrefixByIndex
			AddLabel(pageWelds, x_TextList.Подпись_сварки(fld_lng), 8, 112, 110);
			fld_weldPrefix = new ComboBox() { Name = "fld_weldPrefix", Location = new Point(120, 108), Width = 130, DropDownStyle = ComboBoxStyle.DropDownList };
			fld_weldPrefix.Items.AddRange(new object[] { "", "L / V / K / X", "Kf", x_TextList.Примечание(fld_lng) });
			fld_weldPrefix.SelectedIndex = 0;
			pageWelds.Controls.Add(fld_weldPrefix);
			AddLabel(pageWelds, x_TextList.Катет(fld_lng), 256, 112, 130);

			fld_length = AddCheckBox(pageWelds, "fld_length", x_TextList.Длина(fld_lng), 8, 146, false);
			fld_textRef = AddCheckBox(pageWelds, "fld_textRef", x_TextList.Примечание(fld_lng), 8, 176, false);
			fld_sectionSing = AddCheckBox(pageWelds, "fld_sectionSing", x_TextList.Символ_сварки_в_разрезе(fld_lng), 8, 206, true);

			//------ Параметры ------
			AddLabel(pageProperties, x_TextList.Файл_атрибутов_текста(fld_lng), 8, 14, 180);
			fld_textAttr = AddTextBox(pageProperties, "fld_textAttr", "standard", 200, 10);
			fld_textAttr.Width = 180;

			// Цвета в порядке x_Weld.ColorByIndex
			AddLabel(pageProperties, x_TextList.Цвет_линии(fld_lng), 8, 44, 180);
			fld_color = new ComboBox() { Name = "fld_color", Location = new Point(200, 40), Width = 180, DropDownStyle = ComboBoxStyle.DropDownList };
			fld_color.Items.AddRange(new object[] { DrawingColors.Red, DrawingColors.Red1, DrawingColors.Green, DrawingColors.Green1
				, DrawingColors.Blue, DrawingColors.Blue1, DrawingColors.Yellow_0, DrawingColors.White, DrawingColors.Magenta
				, DrawingColors.Magenta1, DrawingColors.Cyan, DrawingColors.Cyan1, DrawingColors.DarkRed, DrawingColors.DarkRed1 });
			fld_color.SelectedIndex = 0;
			pageProperties.Controls.Add(fld_color);

			// Размеры символов: высота, шаг, пропуск
			GroupBox groupShop = AddGroup(pageProperties, x_TextList.Заводская_сварка(fld_lng), 72, Properties.Resources.x_weld_path_property);
			fld_shopHeight = AddTextBox(groupShop, "fld_shopHeight", "2", 200, 20);
			fld_shopClearence = AddTextBox(groupShop, "fld_shopClearence", "1", 200, 46);
			fld_shopSpaceLen = AddTextBox(groupShop, "fld_shopSpaceLen", "2", 200, 72);
			GroupBox groupSite = AddGroup(pageProperties, x_TextList.Монтажная_сварка(fld_lng), 170, Properties.Resources.x_weld_path_property_2);
			fld_siteHeight = AddTextBox(groupSite, "fld_siteHeight", "2", 200, 20);
			fld_siteClearence = AddTextBox(groupSite, "fld_siteClearence", "4", 200, 46);
			fld_siteSpaceLen = AddTextBox(groupSite, "fld_siteSpaceLen", "4", 200, 72);

			//------ Кнопки ------
			fld_create = AddButton("fld_create", x_TextList.Выполнить(fld_lng), 8);
			fld_delete = AddButton("fld_delete", x_TextList.Удалить_сварку(fld_lng), 142);
			fld_cancel = AddButton("fld_cancel", x_TextList.Отмена(fld_lng), 276);
			fld_create.Click += (s, e) => RunDrawer(false);
			fld_delete.Click += (s, e) => RunDrawer(true);
			fld_cancel.Click += (s, e) => Close();
			CancelButton = fld_cancel;

			fld_progressBar = new ProgressBar() { Name = "fld_progressBar", Location = new Point(8, 340), Size = new Size(270, 16), Maximum = 100 };
			Controls.Add(fld_progressBar);
			fld_status = AddLabel(this, x_TextList.Готов(fld_lng), 290, 340, 122);
			fld_status.Name = "fld_status";
			AddLabel(this, x_TextList.Разработка_плагинов(fld_lng), 8, 364, 404);

			fld_worker = new BackgroundWorker() { WorkerReportsProgress = true };
			fld_worker.DoWork += Worker_DoWork;
			fld_worker.ProgressChanged += (s, e) => fld_progressBar.Increment(e.ProgressPercentage);
			fld_worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
		}

		//-----------------------------------------------------------------
		static Label AddLabel(Control parent, string text, int x, int y, int width)
		{
			Label label = new Label() { Text = text, Location = new Point(x, y), Size = new Size(width, 20) };
			parent.Controls.Add(label);
			return label;
		}

		static TextBox AddTextBox(Control parent, string name, string text, int x, int y)
		{
			TextBox box = new TextBox() { Name = name, Text = text, Location = new Point(x, y), Width = 110 };
			parent.Controls.Add(box);
			return box;
		}

		static CheckBox AddCheckBox(Control parent, string name, string text, int x, int y, bool check)
		{
			CheckBox box = new CheckBox() { Name = name, Text = text, Checked = check, Location = new Point(x, y), Width = 190 };
			parent.Controls.Add(box);
			return box;
		}

		/// <summary>
		/// The box is a fixed 380 by 96 with its picture on the left, so callers place their text
		/// boxes at x = 200, right of the 180-wide picture.
		/// </summary>
		static GroupBox AddGroup(Control parent, string text, int y, Image image)
		{
			GroupBox group = new GroupBox() { Text = text, Location = new Point(8, y), Size = new Size(380, 96) };
			group.Controls.Add(new PictureBox() { Image = image, Location = new Point(8, 18), Size = new Size(180, 72), SizeMode = PictureBoxSizeMode.Zoom });
			parent.Controls.Add(group);
			return group;
		}

		/// <summary>
		/// Unlike the other helpers this is an instance method, because buttons go straight onto
		/// the form, in the row at y = 306.
		/// </summary>
		Button AddButton(string name, string text, int x)
		{
			Button button = new Button() { Name = name, Text = text, Location = new Point(x, 306), Size = new Size(126, 26) };
			Controls.Add(button);
			return button;
		}

		//-----------------------------------------------------------------
		// Настройки из формы / null, если значение не число
		x_Settings ReadSettings(bool deleteOnly)
		{
			x_Settings settings = new x_Settings();
			settings.DeleteOnly = deleteOnly;
			settings.ShopWeld.Draw = fld_shopDraw.Checked;
			settings.ShopWeld.Sing = fld_shopSing.Checked;
			settings.SiteWeld.Draw = fld_siteDraw.Checked;
			settings.SiteWeld.Sing = fld_siteSing.Checked;
			settings.WeldPrefix = fld_weldPrefix.SelectedIndex;
			settings.Length = fld_length.Checked;
			settings.TextRef = fld_textRef.Checked;
			settings.WeldSectionSing = fld_sectionSing.Checked;
			settings.TestAttr = fld_textAttr.Text;
			settings.ColorIndex = fld_color.SelectedIndex;

			// The || chain stops at the first field that fails, so only one message box appears
			// and focus lands on that field; the half-filled settings are then dropped by
			// returning null.
			if (!ReadDouble(fld_weldSizeDef, out settings.WeldSizeDef)
			 || !ReadDouble(fld_shopHeight, out settings.ShopWeld.Symbol_Height)
			 || !ReadDouble(fld_shopClearence, out settings.ShopWeld.Symbol_Clearence)
			 || !ReadDouble(fld_shopSpaceLen, out settings.ShopWeld.Space_Len)
			 || !ReadDouble(fld_siteHeight, out settings.SiteWeld.Symbol_Height)
			 || !ReadDouble(fld_siteClearence, out settings.SiteWeld.Symbol_Clearence)
			 || !ReadDouble(fld_siteSpaceLen, out settings.SiteWeld.Space_Len))
			{
				return null;
			}
			return settings;
		}

		bool ReadDouble(TextBox box, out double value)
		{
			// The separator comes from x_Const rather than the current culture, so the same text
			// parses the same way under any regional setting; NumberStyles.Float accepts a sign,
			// an exponent and surrounding spaces but no group separators.
			NumberFormatInfo format = new NumberFormatInfo() { NumberDecimalSeparator = x_Const.NumberDecimalSeparator.ToString() };
			if (double.TryParse(box.Text, NumberStyles.Float, format, out value))
			{
				return true;
			}
			// Only the exact value RUSSIAN gives the Russian message; any other language,
			// including an empty one, gets English.
			MessageBox.Show((fld_lng == "RUSSIAN" ? "Не число: " : "Not a number: ") + box.Text, Text);
			box.Focus();
			return false;
		}

		//-----------------------------------------------------------------
		void RunDrawer(bool deleteOnly)
		{
			x_Settings settings = ReadSettings(deleteOnly);
			if (settings == null)
			{
				// ReadDouble has already told the user which field is wrong.
				return;
			}
			DrawingHandler dwgRef = new DrawingHandler();
			fld_drawing = dwgRef.GetActiveDrawing();

			// Stops a second click from calling RunWorkerAsync while the worker is busy, which
			// BackgroundWorker refuses with an InvalidOperationException.
			fld_create.Enabled = fld_delete.Enabled = false;
			fld_status.Text = x_TextList.Выполняю(fld_lng);
			// The ProgressChanged handler adds each reported value with Increment rather than
			// setting it, so the bar must start from 0; its Maximum goes to x_Drawer as the last
			// argument.
			fld_progressBar.Value = 0;
			// RunWorkerAsync takes a single object, so the arguments are packed into an array
			// whose order Worker_DoWork depends on.
			fld_worker.RunWorkerAsync(new object[] { new Model(), dwgRef, fld_drawing, settings, fld_progressBar.Maximum });
		}

		void Worker_DoWork(object sender, DoWorkEventArgs e)
		{
			object[] args = (object[])e.Argument;
			// Runs off the UI thread; the returned string becomes e.Result, and any exception
			// thrown here arrives as e.Error in the completion handler.
			e.Result = x_Drawer.Run((Model)args[0], (DrawingHandler)args[1], (Drawing)args[2], (x_Settings)args[3]
								, fld_worker, (int)args[4]);
		}

		void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// A failed run shows only the exception text and leaves the drawing uncommitted.
			if (e.Error != null)
			{
				MessageBox.Show(e.Error.Message, Text);
			}
			else
			{
				if (fld_drawing != null)
				{
					fld_drawing.CommitChanges();
				}
				// A null or empty result means there is nothing to report.
				string message = e.Result as string;
				if (!string.IsNullOrEmpty(message))
				{
					MessageBox.Show(message, Text);
				}
			}
			// Restored on both paths so the dialog never stays locked.
			fld_status.Text = x_TextList.Готов(fld_lng);
			fld_create.Enabled = fld_delete.Enabled = true;
		}
	}
}
