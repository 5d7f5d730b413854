using Newtonsoft.Json;
using Xunit;

namespace CreateSite.Tests
{
    // MainWindow needs WPF, so these tests start from the text that modification() makes of a saved
    // file and hand it to JsonConvert as deserialize() does.
    public class RootObjectTests
    {
        // writFile's output for two titles, joined by readFile and turned by modification() into:
        const string Modified =
            "{\"titles\": [{\"id\": \"id1\", \"data\": \"1999|драма|Автор 1|8.5|v1|p1.jpg\", \"dl\": \"ru:mp4:f1|en:avi:f2\", \"name\": \"Фильм 1\"}," +
            "{\"id\": \"id2\", \"data\": \"2005|комедия|Автор 2|7.1|v2|p2.jpg\", \"dl\": \"\", \"name\": \"Фильм 2\"}]}";

        [Fact]
        public void OpenedFileGivesTitlesWithDataAndFiles()
        {
            RootObject rootObject = JsonConvert.DeserializeObject<RootObject>(Modified);

            Assert.Equal(2, rootObject.titles.Count);
            Titl first = rootObject.titles[0];
            Assert.Equal(new[] { "id1", "Фильм 1", "1999", "драма", "Автор 1", "8.5", "v1", "p1.jpg" },
                new[] { first.id, first.name, first.year, first.teg, first.author, first.rating, first.id_video, first.poster });
            Assert.Equal(2, first.file_info.Count);
            Assert.Equal(new[] { "ru", "mp4", "f1" }, new[] { first.file_info[0].language, first.file_info[0].type, first.file_info[0].id_file });
            Assert.Equal(new[] { "en", "avi", "f2" }, new[] { first.file_info[1].language, first.file_info[1].type, first.file_info[1].id_file });

            Titl second = rootObject.titles[1];
            Assert.Equal("id2", second.id);
            Assert.Equal("p2.jpg", second.poster);
            Assert.Empty(second.file_info);
        }

        [Fact]
        public void DataWithFewerThanSixPartsThrows()
        {
            string text = "{\"titles\": [{\"id\": \"id1\", \"data\": \"1999|драма|Автор 1\", \"dl\": \"\", \"name\": \"Фильм 1\"}]}";

            Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<RootObject>(text));
        }
    }
}
