/*
 * Supplies the user-facing labels, status texts and error messages in two languages. Each static
 * method takes a language code and returns the Russian string when the code is exactly "RUSSIAN",
 * otherwise the English one. The class keeps no state, so its methods can be called in any order
 * and each result depends only on its argument.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Tekla.Structures.Model;
using Tekla.Structures.Drawing;
using Tekla.Structures.Geometry3d;
using Operation = Tekla.Structures.Model.Operations.Operation;
using DrawingObject = Tekla.Structures.Drawing.DrawingObject;



namespace DrawWeldsInDWG
{
    /// <summary>
    /// Every method follows the same two-branch pattern, so adding a label means adding one more
    /// method with a Russian text and an English fallback.
    /// </summary>
    internal static class x_TextList
    {
        /// <summary>
        /// The test is an exact, case-sensitive string comparison. "RUSSIAN" selects Russian, while
        /// "russian", "ENGLISH" or any other value falls through to English. Null also gives
        /// English, because == on strings returns false for null rather than throwing.
        /// </summary>
        public static string Сварные_швы(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Сварные швы 2017";
            }
            else
            {
                return "Welds 2017";
            }
        }


        public static string Выполнить(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Выполнить";
            }
            else
            {
                return "Create";
            }
        }


        /// <summary>
        /// English is the default branch, so a caller passing an unrecognised code still gets
        /// readable text rather than an error.
        /// </summary>
        public static string Удалить_сварку(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Удалить сварку";
            }
            else
            {
                return "Delete welds";
            }
        }


        public static string Отмена(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Отмена";
            }
            else
            {
                return "Cancel";
            }
        }


        public static string Готов(string lng)
        {
            if (lng == "RUSSIAN")
            {
                // Both branches pad the word with the same twelve trailing spaces. That makes both
                // results seventeen characters long, so switching language does not change the
                // length of the returned text.
                return "Готов            ";
            }
            else
            {
                return "Ready            ";
            }
        }


        public static string Выполняю(string lng)
        {
            if (lng == "RUSSIAN")
            {
                // The ellipsis is part of the returned value in both languages.
                return "Выполняю...";
            }
            else
            {
                return "Progress...";
            }
        }


        public static string Разработка_плагинов(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "разработка плагинов - pellerio.com";
            }
            else
            {
                return "Plugins development - pellerio.com";
            }
        }


        public static string Сварка(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Свака";
            }
            else
            {
                return "Welds";
            }
        }


        /// <summary>
        /// Only the English branch starts with leading spaces; the Russian text has none. The two
        /// results therefore differ in width beyond their wording, and trimming the result would
        /// change what the caller receives.
        /// </summary>
        public static string Размер_катета_по_умолчанию(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Размер катета по умолчанию";
            }
            else
            {
                return "                    Default welds size";
            }
        }


        public static string Заводская_сварка(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Заводская сварка";
            }
            else
            {
                return "Workshop welds";
            }
        }


        public static string Монтажная_сварка(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Монтажная сварка";
            }
            else
            {
                return "Site welds";
            }
        }


        public static string Подписывать_сварку(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Подписывать сварку";
            }
            else
            {
                return "Marking";
            }
        }


        public static string Подпись_сварки(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Подпись сварки";
            }
            else
            {
                return "Marking type";
            }
        }


        /// <summary>
        /// The leading "+ " is part of the label in both branches.
        /// </summary>
        public static string Катет(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "+ Катет";
            }
            else
            {
                return "+ Size";
            }
        }


        public static string Длина(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Длина";
            }
            else
            {
                return "Length";
            }
        }


        /// <summary>
        /// The English and Russian texts here are not word-for-word matches; each branch is
        /// returned exactly as written.
        /// </summary>
        public static string Примечание(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Примечание";
            }
            else
            {
                return "Reference text";
            }
        }


        public static string Символ_сварки_в_разрезе(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Символ сварки в разрезе";
            }
            else
            {
                return "Marking weld sections";
            }
        }


        public static string Параметры(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Параметры";
            }
            else
            {
                return "Properties";
            }
        }


        /// <summary>
        /// Returns only a caption; the method reads no file.
        /// </summary>
        public static string Файл_атрибутов_текста(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Файл атрибутов текста";
            }
            else
            {
                return "File of text attributes";
            }
        }


        public static string Цвет_линии(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Цвет линии";
            }
            else
            {
                return "Color of lines";
            }
        }


        /// <summary>
        /// The message contains an embedded \n, so it spans two lines when shown in a dialog or
        /// label that honours line breaks.
        /// </summary>
        public static string Ошибка_1(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Запуск программы не возможен - отсутствует набор плагинов \"pellerio\".\nНеобходимо скачать с сайта http://pellerio.com и установить.";
            }
            else
            {
                return "Running the program is not possible - there is no set of plug-ins \"pellerio\".\nYou need to download from http://pellerio.com and install it.";
            }
        }


        /// <summary>
        /// The message contains two embedded \n characters and so spans three lines; the English
        /// branch keeps the same three-line layout as the Russian one.
        /// </summary>
        public static string Ошибка_2(string lng)
        {
            if (lng == "RUSSIAN")
            {
                return "Срок действия лицензии закончен.\nПрограмма работает в демонстрационном режиме.\nПовторное использование программы возможно после перезапуска Теклы.";
            }
            else
            {
                return "Validity of the license is completed.\nThe programs will works in demo mode.\nYou can run and use program after restarting Tekla.";
            }
        }
    }
}
