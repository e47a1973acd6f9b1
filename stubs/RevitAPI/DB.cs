// Stand-in for the Revit host's API (Autodesk.Revit.DB): only what the add-in uses, under Revit's
// own names. A Document holds the elements made for it and finds them by id or unique id.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        private readonly List<Element> _elements = new List<Element>();

        internal IEnumerable<Element> Elements => _elements;

        public View ActiveView { get; set; }

        /// <summary>
        /// True while a transaction is open; only then may parameters change.
        /// </summary>
        public bool IsModifiable { get; internal set; }

        public Element GetElement(ElementId id) => _elements.FirstOrDefault(e => e.Id == id);

        public Element GetElement(string uniqueId) => _elements.FirstOrDefault(e => e.UniqueId == uniqueId);

        internal ElementId Add(Element element)
        {
            _elements.Add(element);
            return new ElementId(_elements.Count);
        }
    }

    public class ElementId : IEquatable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(int id)
        {
            IntegerValue = id;
        }

        public int IntegerValue { get; }

        public bool Equals(ElementId other) => !(other is null) && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    /// <summary>
    /// An element of a document; making one adds it to its document.
    /// </summary>
    public class Element
    {
        private readonly ElementId _typeId;

        internal Dictionary<string, Parameter> Parameters { get; } = new Dictionary<string, Parameter>();

        /// <summary>
        /// Revit's Element has no public constructor and elements come only from the API's creation
        /// methods; here any code may make one, and the constructor files it in the document.
        /// </summary>
        public Element(Document document, Category category = null, ElementType type = null)
        {
            Document = document;
            Category = category;
            _typeId = type?.Id ?? ElementId.InvalidElementId;
            UniqueId = Guid.NewGuid().ToString();
            Id = document.Add(this);
        }

        public ElementId Id { get; }
        public string UniqueId { get; }
        public Category Category { get; }
        public Document Document { get; }
        public string Name { get; set; }

        public ElementId GetTypeId() => _typeId;

        public Parameter LookupParameter(string name) => Parameters.TryGetValue(name, out Parameter parameter) ? parameter : null;
    }

    /// <summary>
    /// A text parameter of an element; making one adds it to its element.
    /// </summary>
    public class Parameter
    {
        private readonly Element _element;
        private string _value;

        public Parameter(Element element, string name)
        {
            _element = element;
            element.Parameters[name] = this;
        }

        public string AsString() => _value;

        public bool Set(string value)
        {
            if (!_element.Document.IsModifiable)
            {
                throw new InvalidOperationException("Modifying a document outside a transaction is not allowed.");
            }
            _value = value;
            return true;
        }
    }

    public enum TransactionStatus
    {
        Uninitialized,
        Started,
        Committed
    }

    public class Transaction : IDisposable
    {
        private readonly Document _document;

        public Transaction(Document document, string name)
        {
            _document = document;
        }

        public TransactionStatus Start()
        {
            _document.IsModifiable = true;
            return TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            _document.IsModifiable = false;
            return TransactionStatus.Committed;
        }

        /// <summary>
        /// Only ends the editable state: values Set since Start are kept, whereas Revit's Dispose
        /// rolls back a transaction that was started and not committed.
        /// </summary>
        public void Dispose()
        {
            _document.IsModifiable = false;
        }
    }

    public class ElementType : Element
    {
        public ElementType(Document document, Category category = null) : base(document, category) { }

        public string FamilyName { get; set; }
    }

    public enum BuiltInCategory
    {
        OST_Views
    }

    public class Category
    {
        public Category(BuiltInCategory builtInCategory, string name, bool allowsBoundParameters)
        {
            BuiltInCategory = builtInCategory;
            Name = name;
            AllowsBoundParameters = allowsBoundParameters;
        }

        public BuiltInCategory BuiltInCategory { get; }
        public string Name { get; }
        public bool AllowsBoundParameters { get; }
    }

    public enum ViewType
    {
        FloorPlan,
        ThreeD
    }

    public class View : Element
    {
        public View(Document document, ViewType viewType) : base(document, new Category(BuiltInCategory.OST_Views, "Views", false))
        {
            ViewType = viewType;
        }

        public ViewType ViewType { get; }
    }

    public class View3D : View
    {
        public View3D(Document document) : base(document, ViewType.ThreeD) { }
    }

    public class ElementSet { }

    public class CategorySet { }

    public class FilteredElementCollector
    {
        private IEnumerable<Element> _elements;

        public FilteredElementCollector(Document document)
        {
            _elements = document.Elements;
        }

        public FilteredElementCollector OfCategory(BuiltInCategory category)
        {
            _elements = _elements.Where(e => e.Category?.BuiltInCategory == category);
            return this;
        }

        public FilteredElementCollector WhereElementIsNotElementType()
        {
            _elements = _elements.Where(e => !(e is ElementType));
            return this;
        }

        /// <summary>
        /// Gives every element the filters let through, even with none applied, where Revit throws
        /// on extracting from a collector that has no filter.
        /// </summary>
        public IList<Element> ToElements() => _elements.ToList();
    }
}
