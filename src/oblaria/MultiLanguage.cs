using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

namespace oblaria
{
    /// <summary>
    /// One file found on disk.
    /// </summary>
    public class FileData
    {
        public string FullName;
        public string Name;

        public FileData(string fullName)
        {
            FullName = fullName;
            Name = Path.GetFileName(fullName);
        }
    }

    /// <summary>
    /// A language pack: an .xml file beside the program of the form
    /// &lt;LanguagePack Name="English" Caption="English" ShortName="EN"&gt;&lt;Text Key="..."&gt;...&lt;/Text&gt;&lt;/LanguagePack&gt;.
    /// Name is what InitParams.ini stores, Caption is shown in the Language menu.
    /// </summary>
    public class LanguagePack
    {
        public string strName = "";
        public string strName2 = "";
        public string strShortName = "";
        public Image imgFlag;
        public Dictionary<string, string> texts = new Dictionary<string, string>();
        private bool isOk;

        public LanguagePack(string xmlFile)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(xmlFile);
                XmlElement root = doc.DocumentElement;
                if (root == null || root.Name != "LanguagePack") return;
                strName = root.GetAttribute("Name");
                strName2 = root.GetAttribute("Caption");
                strShortName = root.GetAttribute("ShortName");
                if (strName2.Length == 0) strName2 = strName;
                foreach (XmlElement text in root.GetElementsByTagName("Text"))
                {
                    texts[text.GetAttribute("Key")] = text.InnerText;
                }
                imgFlag = new Bitmap(16, 11);
                isOk = strName.Length > 0;
            }
            catch (XmlException)
            {
            }
        }

        public bool IsOk()
        {
            return isOk;
        }
    }

    /// <summary>
    /// The texts of the chosen language. A name with no pack beside the program falls back to
    /// English; a key the pack lacks reads as the key itself.
    /// </summary>
    public class MultiLanguage
    {
        public string strName = "";
        public string strShortName = "";
        private Dictionary<string, string> texts = new Dictionary<string, string>();

        public MultiLanguage(string languageName)
        {
            LanguagePack chosen = null;
            LanguagePack english = null;
            string folder = MainForm.Instance.strCurrentDirectoryOfEXELocation2;
            foreach (FileData file in MainForm.Instance.GetAllFilesFromFolder(folder, new string[] { ".xml" }, false))
            {
                LanguagePack pack = new LanguagePack(file.FullName);
                if (!pack.IsOk()) continue;
                if (pack.strName == languageName) chosen = pack;
                if (pack.strName == "English") english = pack;
            }
            if (chosen == null) chosen = english;
            if (chosen != null)
            {
                strName = chosen.strName;
                strShortName = chosen.strShortName;
                texts = chosen.texts;
            }
        }

        public string GS(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
