// Stand-in for the glTF exporter library, which can't be had here: only what the add-in uses.
// Revit's geometry is not there, so it does not tessellate: a view exports the document's elements
// that are not element types (a stand-in view has no visibility of its own), and the package is
// one .gltf JSON text with a node per element, named by its unique id.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using GLTF2BIM.GLTF.Package;
using GLTF2BIM.GLTF.Package.BaseTypes;
using GLTF2BIM.GLTF.Schema;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GLTFRevitExport
{
    public class GLTFExportConfigs
    {
        public bool ExportLinkedModels { get; set; }
        public bool EmbedLinkedModels { get; set; }
        public bool ExportHierarchy { get; set; } = true;
        public bool ExportParameters { get; set; } = true;
        public bool EmbedParameters { get; set; }
        public bool ExportMaterials { get; set; } = true;
        public bool UseSingleBinary { get; set; }
        public string CopyrightMessage { get; set; }

        /// <summary>
        /// Called with the Document and with each element; what it answers is written as that
        /// node's extras, and null writes none.
        /// </summary>
        public Func<object, glTFExtras> ExtrasBuilder { get; set; }

        /// <summary>
        /// Called with the fraction done, from 0 to 1.
        /// </summary>
        public Action<float> ProgressReporter { get; set; }
    }

    public class GLTFExporter
    {
        private readonly Document _document;
        private readonly GLTFExportConfigs _configs;
        private readonly List<Element> _exported = new List<Element>();

        /// <summary>
        /// Elements that could not be exported. Without Revit's geometry nothing fails, so the
        /// stand-in adds none.
        /// </summary>
        public static List<Element> NonExportedElements { get; } = new List<Element>();

        public GLTFExporter(Document document, GLTFExportConfigs configs)
        {
            _document = document;
            _configs = configs;
        }

        public void ExportView(View3D view)
        {
            var elements = new FilteredElementCollector(_document).WhereElementIsNotElementType().ToElements()
                .Where(e => !(e is View) && !_exported.Contains(e)).ToList();
            for (int i = 0; i < elements.Count; i++)
            {
                _exported.Add(elements[i]);
                _configs.ProgressReporter?.Invoke((float)(i + 1) / elements.Count);
            }
        }

        public List<GLTFPackageItem> BuildGLTF()
        {
            // The scene stands for the document and lists every element's node.
            JObject scene = Node(null, _document);
            scene["nodes"] = new JArray(Enumerable.Range(0, _exported.Count));
            var gltf = new JObject
            {
                ["asset"] = new JObject { ["version"] = "2.0", ["copyright"] = _configs.CopyrightMessage },
                ["scene"] = 0,
                ["scenes"] = new JArray(scene),
                ["nodes"] = new JArray(_exported.Select(e => Node(e.UniqueId, e)))
            };
            return new List<GLTFPackageItem> { new GLTFPackageModelItem("model.gltf", gltf.ToString(Formatting.Indented)) };
        }

        private JObject Node(string name, object source)
        {
            var node = new JObject();
            if (name != null)
            {
                node["name"] = name;
            }
            glTFExtras extras = _configs.ExtrasBuilder?.Invoke(source);
            if (extras != null)
            {
                node["extras"] = JObject.FromObject(extras);
            }
            return node;
        }
    }
}

namespace GLTF2BIM.GLTF.Schema
{
    /// <summary>
    /// Extra data written into a glTF node; callers derive their own.
    /// </summary>
    [Serializable]
    public class glTFExtras { }
}

namespace GLTF2BIM.GLTF.Package.BaseTypes
{
    /// <summary>
    /// One file of an export; Uri is relative to the output folder.
    /// </summary>
    public abstract class GLTFPackageItem
    {
        protected GLTFPackageItem(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }
    }
}

namespace GLTF2BIM.GLTF.Package
{
    /// <summary>
    /// The .gltf model file.
    /// </summary>
    public class GLTFPackageModelItem : GLTFPackageItem
    {
        public GLTFPackageModelItem(string uri, string data) : base(uri)
        {
            Data = data;
        }

        public string Data { get; }
    }

    public class GLTFPackageJsonItem : GLTFPackageItem
    {
        public GLTFPackageJsonItem(string uri, string data) : base(uri)
        {
            Data = data;
        }

        public string Data { get; }
    }

    public class GLTFPackageBinaryItem : GLTFPackageItem
    {
        public GLTFPackageBinaryItem(string uri, byte[] data) : base(uri)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}
