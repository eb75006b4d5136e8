// Stand-in for the host platform's project: curves and entities kept in memory and saved under the project folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using TGS.DataInterface.DataModel;
using TGS.Template;
using TGS.Utility;

namespace TGSProjectManage
{
    /// <summary>
    /// A well-data project in a folder: curve lists under Curves/{well}/{table}.xml, entities under
    /// Entities/{type}.xml.
    /// </summary>
    public class TGSProject
    {
        private readonly string _path;
        private readonly Dictionary<string, CurveList> _curveLists = new Dictionary<string, CurveList>();
        private readonly Dictionary<Type, IList> _entities = new Dictionary<Type, IList>();
        private static TemplateManager _templateManager;

        public TGSProject(string path)
        {
            _path = path;
            Directory.CreateDirectory(path);
        }

        public string getProjectPath()
        {
            return _path;
        }

        public TemplateManager GetTemplateManager()
        {
            return _templateManager ?? (_templateManager = new TemplateManager());
        }

        /// <summary>
        /// The curve list of a well table, read from the folder or created on first use.
        /// </summary>
        public ICurveList getWellDataCurve(string wellCode, string table)
        {
            lock (_curveLists)
            {
                string file = CurveFile(wellCode, table);
                CurveList list;
                if (!_curveLists.TryGetValue(file, out list))
                {
                    list = File.Exists(file) ? (CurveList)Load(typeof(CurveList), file) : new CurveList();
                    _curveLists.Add(file, list);
                }
                return list;
            }
        }

        public void saveWellDataCurve(string wellCode, string table, bool notify = true)
        {
            CurveList list = (CurveList)getWellDataCurve(wellCode, table);
            lock (list.Curves)
            {
                Save(list, CurveFile(wellCode, table));
            }
        }

        /// <summary>
        /// Tells the host's views that a curve changed; this stand-in logs it.
        /// </summary>
        public void OnCurveChangedEvent(ICurve curve)
        {
            LogHelper.Instance.InfoFormat("curve changed: {0}", ((Curve)curve).Name);
        }

        /// <summary>
        /// The stored entities of a type.
        /// </summary>
        public List<T> getEntityList<T>()
        {
            lock (_entities)
            {
                IList list;
                if (!_entities.TryGetValue(typeof(T), out list))
                {
                    string file = EntityFile(typeof(T));
                    list = File.Exists(file) ? (List<T>)Load(typeof(List<T>), file) : new List<T>();
                    _entities.Add(typeof(T), list);
                }
                return (List<T>)list;
            }
        }

        public void addEntityList<T>(List<T> entities)
        {
            lock (_entities)
            {
                getEntityList<T>().AddRange(entities);
                SaveEntities<T>();
            }
        }

        /// <summary>
        /// Deletes the entities matching a where text of the form field='value'.
        /// </summary>
        public void deleteEntity<T>(string where)
        {
            string[] parts = where.Split(new[] { '=' }, 2);
            string field = parts[0].Trim();
            string value = parts[1].Trim().Trim('\'');
            FieldInfo fi = typeof(T).GetField(field);
            lock (_entities)
            {
                getEntityList<T>().RemoveAll(e => Convert.ToString(fi.GetValue(e)) == value);
                SaveEntities<T>();
            }
        }

        /// <summary>
        /// Writes the stored entities of a type to the folder.
        /// </summary>
        public void SaveEntities<T>()
        {
            lock (_entities)
            {
                Save(getEntityList<T>(), EntityFile(typeof(T)));
            }
        }

        private string CurveFile(string wellCode, string table)
        {
            return Path.Combine(_path, "Curves", wellCode, table + ".xml");
        }

        private string EntityFile(Type type)
        {
            return Path.Combine(_path, "Entities", type.Name + ".xml");
        }

        private static object Load(Type type, string file)
        {
            using (FileStream fs = File.OpenRead(file))
            {
                return new XmlSerializer(type).Deserialize(fs);
            }
        }

        private static void Save(object o, string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (FileStream fs = File.Create(file))
            {
                new XmlSerializer(o.GetType()).Serialize(fs, o);
            }
        }
    }
}
