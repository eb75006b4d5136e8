// Stand-in for the host platform's log template manager, reading its templates from Templates.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TGS.Template.WellLogTemplate;
using TGS.Utility.Path;
using TGS.Utility.XmlSerialize;

namespace TGS.Template
{
    public class TemplateManager
    {
        private readonly WellLogTemplateManager _wellLogTemplateManager = new WellLogTemplateManager();

        public WellLogTemplateManager GetWellLogTemplateManager()
        {
            return _wellLogTemplateManager;
        }
    }
}

namespace TGS.Template.WellLogTemplate
{
    /// <summary>
    /// A log template: display name, unit, family and the mnemonics it matches.
    /// </summary>
    public class WellLogData
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Unit { get; set; }
        [XmlAttribute]
        public string MainFamilyName { get; set; }
        [XmlElement("Mnemonic")]
        public List<string> Mnemonics { get; set; } = new List<string>();
    }

    [XmlRoot("Templates")]
    public class WellLogTemplates
    {
        [XmlElement("Template")]
        public List<WellLogData> Items { get; set; } = new List<WellLogData>();
    }

    public class WellLogTemplateManager
    {
        /// <summary>
        /// The template of curves that match no other.
        /// </summary>
        public const string GENERAL = "通用曲线";

        private readonly List<WellLogData> _templates =
            XmlConfigSerializer.LoadConfigFile<WellLogTemplates>(CommonPath.ModulePath() + "Templates.xml").Items;

        public List<WellLogData> GetAllWellLogDatas(string filter)
        {
            return _templates.Where(d => string.IsNullOrEmpty(filter) || d.MainFamilyName == filter).ToList();
        }

        /// <summary>
        /// The template whose name or one of whose mnemonics is the curve name (any case), else the
        /// general template.
        /// </summary>
        public string MatchLogTemplate(string curveName, string unit, string family, List<WellLogData> templates)
        {
            WellLogData match = templates.FirstOrDefault(d =>
                string.Equals(d.Name, curveName, StringComparison.OrdinalIgnoreCase) ||
                d.Mnemonics.Any(m => string.Equals(m, curveName, StringComparison.OrdinalIgnoreCase)));
            return match == null ? GENERAL : match.Name;
        }

        public WellLogData GetWelLogTempData(string name)
        {
            return _templates.FirstOrDefault(d => d.Name == name);
        }
    }
}
