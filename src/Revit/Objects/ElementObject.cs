/*
 * A row for the export report: the element id plus the type and family names read from the
 * element's type. A null element leaves all three null. An element whose type is not an
 * ElementType keeps its id but gets null names.
 */
using Autodesk.Revit.DB;

namespace Evvovex.Revit.Objects
{
    public class ElementObject
    {
        // PROPERTIES
        public ElementId ElementId { get; set; }
        public string FamilyName { get; set; }
        public string TypeName { get; set; }

        // METHODS
        // Public Methods
        public ElementObject (Element element)
        {
            if (element == null)
                return;

            var doc = element.Document;
            var typeId = element.GetTypeId();
            // The as cast gives null when the type id does not resolve to an ElementType, and the
            // ?. reads below then give null.
            var elemType = doc.GetElement(typeId) as ElementType;

            this.ElementId = element.Id;
            this.TypeName = elemType?.Name;

            this.FamilyName = elemType?.FamilyName;
        }
    }
}
