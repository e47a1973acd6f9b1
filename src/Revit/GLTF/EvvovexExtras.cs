/*
 * glTF extras carrying the project id, serialized as "projectId"; ExportProject attaches it to the
 * document node.
 */
using GLTF2BIM.GLTF.Schema;
using Newtonsoft.Json;
using System;

namespace Evvovex.Revit.GLTF
{
    [Serializable]
    public class EvvovexExtras : glTFExtras
    {
        public EvvovexExtras(Project project)
        {
            this.ProjectId = project.Id.ToString();
        }

        [JsonProperty("projectId")]
        public string ProjectId { get; set; }
    }
}
