/*
 * Edits a catalogue of titles kept as a JSON file whose titles object is keyed by each title's id.
 * Opening a file reads it into one string, rewrites that string by text replacement into an array
 * of objects that each carry an id, and lets Newtonsoft.Json build Titl objects. The data and dl
 * setters of Titl split packed strings into separate fields and Info_File entries. The titles list
 * box holds the loaded Titl objects, and the buttons add or remove titles and their file entries
 * in place. Saving walks the list box and writes the keyed layout back by hand, packing the fields
 * again with '|' and ':'.
 */
using System;
using System.IO;
using System.Windows;
using Newtonsoft.Json;
using System.Collections.Generic;
using Microsoft.Win32;

namespace CreateSite
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        //Открытие файла
        private void _MenuItem_Click_OpenFile(object sender, RoutedEventArgs e)
        {
            // Настройка диалогового окна
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".json";
            dialog.Filter = "Json documents (.json)|*.json";

            // Отображение диалогового окна Open File 
            Nullable<bool> result = dialog.ShowDialog();

            // Обработка результата
            if (result == true)
            {
                // Получение Пути и Имени файла
                string filename = dialog.FileName;
                // Reading, rewriting and deserializing must run in this order, and deserialize
                // clears the current list before it parses.
                deserialize(modification(readFile(filename)));
            }
        }

        // Чтение файла
        string readFile(string adres)
        {
            string line = "";
            // Lines are joined with no separator, so the last title's closing brace and the
            // closing "}}" line written by writFile meet as "}}}", which modification relies on.
            // The parameter is reused as the accumulator.
            StreamReader sr = new StreamReader(adres);
            adres = "";
            while ((line = sr.ReadLine()) != null)
            {
                adres += line;
            }
            sr.Close();
            return adres;
        }

        // Изменения для десериализации
        string modification(string text)
        {
            text = text.Replace("titles\": {", "titles\": [");
            text = text.Replace("}}}", "}]}");
            // An empty catalogue has no title brace before the closing ones.
            text = text.Replace("[}}", "[]}");
            // Drops the colon and brace after each key, so {"t1": {"data": ...}} becomes {"id":
            // "t1", "data": ...} once the next replacements run. The order of these
            // replacements matters.
            text = text.Replace(": {", ", ");
            // Opens an object with an id field before the first title's key and after each
            // title's closing brace, so a title's key, whatever it is, becomes its id property.
            text = text.Replace("[\"", "[{\"id\": \"");
            text = text.Replace("},", "},{\"id\": ");
            // Example: {"titles": {"t1": {"data": "d", "dl": "", "name": "n"},"t2": {...}}} ends
            // as {"titles": [{"id": "t1", "data": "d", "dl": "", "name": "n"},{"id": "t2", ...}]}.
            return text;
        }

        //Преобразование Джейсона в Классы и поля 
        void deserialize(string text)
        {
            try
            {
                _listBox_ItemsJson.Items.Clear();
                // Json.NET calls the Titl constructor, then runs the setters in JSON order: id,
                // then data (which fills year through poster), then dl (which appends to
                // file_info), then name.
                RootObject rootObject = JsonConvert.DeserializeObject<RootObject>(text);
                foreach (var titl in rootObject.titles)
                {
                    _listBox_ItemsJson.Items.Add(titl);
                }
            }
            catch(Exception e)
            {
                // The exception text is shown, and the list keeps whatever was added before the
                // failure, which is nothing if parsing itself failed.
                MessageBox.Show("Ошибка Преобразование Джейсона в Классы и поля\n"+e);
            }



        }

        // Выбор объёкта
        private void _listBox_ItemsJson_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Only the empty-selection case is handled here: the view fields fall back to their
            // label texts. This happens after a delete leaves index -1 or after the list is
            // cleared.
            if (_listBox_ItemsJson.SelectedIndex == -1)
            {
                _View_id.Text = "id";
                _View_name.Text = "Название";
                _View_year.Text = "Год";
                _View_teg.Text = "Тег";
                _View_author.Text = "Автор";
                _View_rating.Text = "Рейтинг";
                _View_id_video.Text = "ID Видео";
                _View_poster.Text = "Адрес постера";
            }
        }



        // Выбор объёкта
        private void _listBox_url_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // As above, the file fields show their labels whenever no file entry is selected.
            if (_listBox_url.SelectedIndex == -1)
            {
                _View_language.Text = "Язык";
                _View_type.Text = "Тип";
                _View_id_file.Text = "ID Файла";
            }
        }

            // Добавить Titl
            private void _Button_Add_To_ItemsJson_Click(object sender, RoutedEventArgs e)
        {
            // New titles start with the label texts as values and an empty file list. data and dl
            // stay unset, and writFile does not read them.
            Titl _Titl = new Titl();

            _Titl.id = "id";
            _Titl.name = "Название";
            _Titl.year = "Год";
            _Titl.teg = "Тег";
            _Titl.author = "Автор";
            _Titl.rating = "Рейтинг";
            _Titl.id_video = "ID Видео";
            _Titl.poster = "Адрес постера";

            _listBox_ItemsJson.Items.Add(_Titl);
        }
        //Удалить Titl
        private void _Button_Delit_To_ItemsJson_Click(object sender, RoutedEventArgs e)
        {
            if (_listBox_ItemsJson.SelectedItem != null)
            {
                int index = _listBox_ItemsJson.SelectedIndex;
                _listBox_ItemsJson.Items.Remove(_listBox_ItemsJson.SelectedItem);
                // Selects the item above the removed one. Removing the first item sets -1, which
                // leaves nothing selected and resets the view fields.
                _listBox_ItemsJson.SelectedIndex = index-1;
            }
            else
            {
                MessageBox.Show("Выберите Одъект");
            }
        }
        // Добавить файл в Titln
        private void _Button_Add_TolistBox_url_Click(object sender, RoutedEventArgs e)
        {
            if (_listBox_ItemsJson.SelectedItem != null)
            {
                Titl titl = (Titl)_listBox_ItemsJson.SelectedItem;
                // Adds to the selected title's own list, since the list box holds that same
                // object.
                titl.file_info.Add(new Info_File("Язык", "Тип", "ID Файла"));

                // List<T> raises no change notification, so stepping the selection away and back
                // makes whatever shows the selected title read file_info again. From index 0 this
                // goes to -1, then back to 0.
                _listBox_ItemsJson.SelectedIndex = _listBox_ItemsJson.SelectedIndex - 1;
                _listBox_ItemsJson.SelectedIndex = _listBox_ItemsJson.SelectedIndex + 1;
            }
            else
            {
                MessageBox.Show("Выберите Одъект");
            }
        }
        // Удалить файл из Titln
        private void _Button_Delit_To_listBox_url_Click(object sender, RoutedEventArgs e)
        {
            if (_listBox_url.SelectedItem != null)
            {
                Titl titl = (Titl)_listBox_ItemsJson.SelectedItem;
                int index = _listBox_url.SelectedIndex;
                // Remove matches by reference because Info_File does not override Equals, and it
                // removes only the first match.
                titl.file_info.Remove((Info_File)_listBox_url.SelectedItem);

                _listBox_ItemsJson.SelectedIndex = _listBox_ItemsJson.SelectedIndex - 1;
                _listBox_ItemsJson.SelectedIndex = _listBox_ItemsJson.SelectedIndex + 1;
                // Set after the title refresh above. Removing the first entry gives -1, so nothing
                // is selected.
                _listBox_url.SelectedIndex = index - 1;
            }
            else
            {
                MessageBox.Show("Выберите Одъект");
            }
        }




        //Сохранения файла
        private void _MenuItem_Click_SeveFile(object sender, RoutedEventArgs e)
        {
            // Настройка диалогового окна
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.FileName = "movies_1.json"; 
            dialog.DefaultExt = ".json"; 
            dialog.Filter = "Json documents (.json)|*.json"; 

            // Отображение диалогового окна Save File 
            Nullable<bool> result = dialog.ShowDialog();

            // Обработка результата
            if (result == true)
            {
                // Получение Пути и Имени файла
                string filename = dialog.FileName;
                writFile(filename);
            }
        }

        // Сохранение файла
        void writFile(string adres)
        {
            using (StreamWriter sr = new StreamWriter(adres))
            {
                // Writes the keyed layout that modification expects on reading, with one title per
                // line keyed by its id.
                sr.WriteLine("{\"titles\": {");
                int i = 1;
                foreach (Titl titl in _listBox_ItemsJson.Items)
                {
                    // The parameter is reused to collect this title's files as
                    // language:type:id_file entries joined by '|', for example
                    // "ru:mp4:a|en:mkv:b". No files gives "", which the dl setter skips.
                    adres = "";
                    foreach (Info_File file in titl.file_info)
                    {
                        if (adres != "")
                            adres += "|" + file.language + ":" + file.type + ":" + file.id_file;
                        else
                            adres += file.language + ":" + file.type + ":" + file.id_file;
                    }

                    // The last title gets no trailing comma, so the object stays valid and
                    // readFile later sees "}}}" at the end.
                    if (i != _listBox_ItemsJson.Items.Count)
                    {
                        // data packs six fields in the order the data setter splits them:
                        // year|teg|author|rating|id_video|poster.
                        sr.WriteLine("\"" + titl.id+"\": {\"data\": \"" + titl.year + "|" + titl.teg + "|" + titl.author + "|" + titl.rating + "|" + titl.id_video + "|" + titl.poster +
                            "\", \"dl\": \"" + adres + "\", \"name\": \"" + titl.name + "\"},");
                    }
                    else
                    {
                        sr.WriteLine("\"" + titl.id + "\": {\"data\": \"" + titl.year + "|" + titl.teg + "|" + titl.author + "|" + titl.rating + "|" + titl.id_video + "|" + titl.poster +
                            "\", \"dl\": \"" + adres + "\", \"name\": \"" + titl.name + "\"}");
                    }
                    i++;
                }
                // Closes titles and the root. An empty list writes {"titles": { and }}, which
                // reading turns into an empty array.
                sr.WriteLine("}}");
                sr.Close();
            }
        }
    }

    // Класс json_class
    public class RootObject
    {
        /// <summary>
        /// Filled from the rewritten text's titles array. It is null if that key is absent, and the
        /// foreach in deserialize then throws.
        /// </summary>
        public List<Titl> titles { get; set; }
    }

    /// <summary>
    /// One catalogue title. The data and dl setters unpack the packed strings from the file into
    /// the separate fields and the file list, which the editor and writFile use.
    /// </summary>
    public class Titl
    {
        /// <summary>
        /// Holds the raw string last given to data. The individual field setters never update it.
        /// </summary>
        string Data;

        string Dl;

        string Id;
        string Name;
        string Year;
        string Teg;
        string Author;
        string Rating;
        string Id_video;
        string Poster;
        List<Info_File> File_info;
        /// <summary>
        /// The list must exist before Json.NET runs the dl setter, which only appends to it.
        /// </summary>
        public Titl()
        {
            file_info = new List<Info_File>();
        }
        // json  { }
        public string id { get => Id; set => Id = value; }
        // json  { }
        public string name { get => Name; set => Name = value; }

        // json  { }
        public string data
        {
            get { return Data; }
            set
            {
                Data = value;
                // Needs at least six '|'-separated parts, or it throws IndexOutOfRangeException,
                // which deserialize catches. Extra parts are ignored. Example:
                // "2001|drama|X|8|v1|p.jpg" gives year 2001, teg drama, author X, rating 8,
                // id_video v1 and poster p.jpg.
                string[] fields = Data.Split('|');
                year = fields[0];
                teg = fields[1];
                author = fields[2];
                rating = fields[3];
                id_video = fields[4];
                poster = fields[5];
            }
        }
        // json  { "data" }
        public string year { get => Year; set => Year = value; }
        // json  { "data" }
        public string teg { get => Teg; set => Teg = value; }
        // json  { "data" }
        public string author { get => Author; set => Author = value; }
        // json  { "data" }
        public string rating { get => Rating; set => Rating = value; }

        // json  { "data" }
        public string id_video { get => Id_video; set => Id_video = value; }
        // json  { "data" }
        public string poster { get => Poster; set => Poster = value; }

        // json  { }
        public string dl
        {
            get { return Dl; }
            set
            {
                Dl = value;
                // An empty string means no files. Each '|' entry needs three ':' parts, and extra
                // parts are ignored. Setting dl again appends entries rather than replacing them.
                if (Dl != "")
                {
                    string[] files = Dl.Split('|');
                    for (int i = 0; i < files.Length; i++)
                    {
                        string[] fields = files[i].Split(':');
                        file_info.Add(new Info_File(fields[0], fields[1], fields[2]));
                    }
                }
            }
        }
        

        
        // файлы
        public List<Info_File> file_info { get => File_info; set => File_info = value; }


    }
    // Вспомогательный класс ссылок
    public class Info_File
    {
        string Language;
        string Type;
        string Id_file;
        /// <summary>
        /// Takes the three parts in the order they appear in a dl entry.
        /// </summary>
        public Info_File(string lang, string type, string file)
        {
            language = lang;
            Type = type;
            id_file = file;
        }
        // json  { "dl" }
        public string language { get => Language; set => Language = value; }
        // json  { "dl" }
        public string type { get => Type; set => Type = value; }
        // json  { "dl" }
        public string id_file { get => Id_file; set => Id_file = value; }
    }
}
