/*
 * Reads a list of model presets from a fixed XML file, loads each preset's content, finds presets
 * by name and writes the list back. Callers that need the presets' content must use Load rather
 * than Deserialize alone. Only Load goes on to call each preset's LoadContent.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;

namespace BrariTro.Episode1.Configuration
{
    [XmlRoot(ElementName="ModelCollector"), XmlInclude(typeof(ModelPreset))]
    public class ModelCollector : List<ModelPreset>
    {
        /// <summary>
        /// Relative path, so it is resolved against the process's current directory.
        /// </summary>
        public static readonly string FILENAME = Path.Combine("Configuration", "ModelCollector.xml");

        void LoadContent(ContentManager loader) { this.ForEach(mp => mp.LoadContent(loader)); }

        public void SaveXML() { this.SaveXML(FILENAME); }

        public ModelPreset this[string name]
        {
            // Single throws when no preset has the name, and also when more than one does.
            get { return this.Single(p => p.ModelName == name); }
        }

        public static ModelCollector Deserialize(string filename)
        {
            using(var file = File.OpenRead(filename))
            {
                var xs = new XmlSerializer(typeof(ModelCollector));
                return xs.Deserialize(file) as ModelCollector;
            }
        }

        public static ModelCollector Load(ContentManager loader)
        {
            var collector = Deserialize(FILENAME);
            collector.LoadContent(loader);

            return collector;
        }

        public void SaveXML(string filename)
        {
            var xs = new XmlSerializer(typeof(ModelCollector));
            // FileMode.Create replaces any existing file.
            using (var file = File.Open(filename, FileMode.Create, FileAccess.Write))
            {
                xs.Serialize(file, this);
            }
        }
    }
}
