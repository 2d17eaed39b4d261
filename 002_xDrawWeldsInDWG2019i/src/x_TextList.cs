/*
 * Supplies the interface labels and message texts in two languages. Each method takes a language
 * key and returns the Russian text only when the key equals "RUSSIAN" exactly. Any other value,
 * including null, empty or differently cased input such as "Russian", falls through to the English
 * text. The methods hold no state and do not depend on each other, so they can be called in any
 * order.
 */
using System;
using System.Linq;

namespace DrawWeldsInDWG
{
    /// <summary>
    /// Stateless static lookup. Adding a label means adding another method with the same two-branch
    /// shape and the same exact key comparison.
    /// </summary>
    static class x_TextList
    {
        /// <summary>
        /// Both branches end with the same numeric suffix, so changing it means editing both return
        /// values.
        /// </summary>
        public static string Сварные_швы(string lng)
        {
            if (lng == "RUSSIAN")
                return "Сварные швы 20.1";
            return "Welds 20.1";
        }
        public static string Выполнить(string lng)
        {
            if (lng == "RUSSIAN")
                return "Выполнить";
            return "Create";
        }
        public static string Удалить_сварку(string lng)
        {
            if (lng == "RUSSIAN")
                return "Удалить сварку";
            return "Delete welds";
        }
        public static string Отмена(string lng)
        {
            if (lng == "RUSSIAN")
                return "Отмена";
            return "Cancel";
        }
        public static string Готов(string lng)
        {
            // Both texts carry the same run of trailing spaces. The padding is part of the
            // returned value, so callers receive it unchanged.
            if (lng == "RUSSIAN")
                return "Готов            ";
            return "Ready            ";
        }
        public static string Выполняю(string lng)
        {
            if (lng == "RUSSIAN")
                return "Выполняю...";
            return "Progress...";
        }
        public static string Разработка_плагинов(string lng)
        {
            if (lng == "RUSSIAN")
                return "разработка плагинов - pellerio.com";
            return "Plugins development - pellerio.com";
        }

        public static string Сварка(string lng)
        {
            if (lng == "RUSSIAN")
                return "Сварка";
            return "Welds";
        }

        public static string Размер_катета_по_умолчанию(string lng)
        {
            if (lng == "RUSSIAN")
                return "Размер катета по умолчанию";
            // The English label starts with leading spaces while the Russian one has none, so the
            // two returned texts differ in length beyond the words themselves.
            return "                    Default welds size";
        }
        public static string Заводская_сварка(string lng)
        {
            if (lng == "RUSSIAN")
                return "Заводская сварка";
            return "Workshop welds";
        }

        public static string Монтажная_сварка(string lng)
        {
            if (lng == "RUSSIAN")
                return "Монтажная сварка";
            return "Site welds";
        }

        public static string Подписывать_сварку(string lng)
        {
            if (lng == "RUSSIAN")
                return "Подписывать сварку";
            return "Marking";
        }
        public static string Подпись_сварки(string lng)
        {
            if (lng == "RUSSIAN")
                return "Подпись сварки";
            return "Marking type";
        }
        public static string Катет(string lng)
        {
            // Both texts begin with a plus sign and a space, and that prefix is part of the
            // returned label.
            if (lng == "RUSSIAN")
                return "+ Катет";
            return "+ Size";
        }
        public static string Длина(string lng)
        {
            if (lng == "RUSSIAN")
                return "Длина";
            return "Length";
        }
        public static string Примечание(string lng)
        {
            if (lng == "RUSSIAN")
                return "Примечание";
            return "Reference text";
        }
        public static string Символ_сварки_в_разрезе(string lng)
        {
            if (lng == "RUSSIAN")
                return "Символ сварки в разрезе";
            return "Marking weld sections";
        }
        public static string Параметры(string lng)
        {
            if (lng == "RUSSIAN")
                return "Параметры";
            return "Properties";
        }
        public static string Файл_атрибутов_текста(string lng)
        {
            if (lng == "RUSSIAN")
                return "Файл атрибутов текста";
            return "File of text attributes";
        }
        public static string Цвет_линии(string lng)
        {
            if (lng == "RUSSIAN")
                return "Цвет линии";
            return "Color of lines";
        }


        /// <summary>
        /// The message contains an embedded newline, so it spans two lines wherever it is shown. It
        /// names the required plug-in set in quotes in both languages.
        /// </summary>
        public static string Ошибка_1(string lng)
        {
            if (lng == "RUSSIAN")
                return "Запуск программы не возможен - отсутствует набор плагинов \"x_plugins\".\nНеобходимо скачать с сайта http://pellerio.com и установить.";
            return "Running the program is not possible - there is no set of plug-ins \"x_plugins\".\nYou need to download from http://pellerio.com and install it.";
        }
        public static string Ошибка_2(string lng)
        {
            // The message holds two embedded newlines, which gives three lines of text in both
            // languages.
            if (lng == "RUSSIAN")
                return "Срок действия лицензии закончен.\nПрограмма работает в демонстрационном режиме.\nПовторное использование программы возможно после перезапуска Теклы.";
            return "Validity of the license is completed.\nThe programs will works in demo mode.\nYou can run and use program after restarting Tekla.";
        }
        
    }
}
