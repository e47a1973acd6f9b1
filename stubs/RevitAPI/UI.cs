// Stand-in for the Revit host's API (Autodesk.Revit.UI and .UI.Selection): only what the add-in
// uses, under Revit's own names. The host makes these and hands them to the add-in; a ribbon here
// only keeps what it is given, and TaskDialog writes to the console.
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public class UIControlledApplication
    {
        private readonly List<string> _tabs = new List<string>();

        public UIControlledApplication(IntPtr mainWindowHandle)
        {
            MainWindowHandle = mainWindowHandle;
        }

        public IntPtr MainWindowHandle { get; }

        public void CreateRibbonTab(string tabName)
        {
            if (_tabs.Contains(tabName))
            {
                throw new ArgumentException("A tab named " + tabName + " already exists.");
            }
            _tabs.Add(tabName);
        }

        /// <summary>
        /// Panels are not tracked, so a panel name used twice in one tab gives a second panel;
        /// Revit throws an ArgumentException for that.
        /// </summary>
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (!_tabs.Contains(tabName))
            {
                throw new ArgumentException("No tab named " + tabName + ".");
            }
            return new RibbonPanel(panelName);
        }
    }

    public class RibbonPanel
    {
        internal RibbonPanel(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// Only push buttons are handled: any other item data fails the cast with
        /// InvalidCastException, where Revit's AddItem also takes pulldown, split and other button
        /// data.
        /// </summary>
        public RibbonItem AddItem(RibbonItemData itemData) => new PushButton((PushButtonData)itemData);
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Name { get; }
        public string Text { get; set; }
    }

    public class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string AssemblyName { get; }
        public string ClassName { get; }
    }

    public abstract class RibbonItem
    {
        protected RibbonItem(RibbonItemData data)
        {
            Name = data.Name;
            ItemText = data.Text;
        }

        public string Name { get; }
        public string ItemText { get; set; }
    }

    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data) : base(data)
        {
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
        }

        public string AssemblyName { get; }
        public string ClassName { get; }
        public string AvailabilityClassName { get; set; }
        public ImageSource LargeImage { get; set; }
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }

        public UIApplication Application { get; }
    }

    public class UIApplication
    {
        public UIApplication(UIDocument activeUIDocument)
        {
            ActiveUIDocument = activeUIDocument;
        }

        public UIDocument ActiveUIDocument { get; }
    }

    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
        public Selection.Selection Selection { get; } = new Selection.Selection();
    }

    public enum TaskDialogResult
    {
        Close
    }

    public static class TaskDialog
    {
        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            Console.WriteLine(title + ": " + mainInstruction);
            return TaskDialogResult.Close;
        }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
        private readonly List<ElementId> _ids = new List<ElementId>();

        public ICollection<ElementId> GetElementIds() => new List<ElementId>(_ids);

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            _ids.Clear();
            _ids.AddRange(elementIds);
        }
    }
}
