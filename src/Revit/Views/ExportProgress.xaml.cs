/*
 * Progress window that any thread can update or close, because both calls queue their work on the
 * window's Dispatcher. The window first appears on the first update.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Evvovex.Revit.Views
{
    /// <summary>
    /// Interaction logic for ExportProgress.xaml
    /// </summary>
    public partial class ExportProgress : Window
    {
        public ExportProgress()
        {
            InitializeComponent();
            Icon = App.LoadIcon("EvvovexIcon16.png");
        }

        public void UpdateProgress(float value, string header)
        {
            this.Dispatcher.InvokeAsync(new Action(()=> {
                // Value is a fraction, so 0.456 becomes 45 after the multiply and truncation.
                this.exportProgress.Value = (int)(100 * value);
                this.exportHeader.Text = header;
                if (!this.IsVisible)
                {
                    this.Show();
                }
            }));
        }

        public void CloseProgress()
        {
            this.Dispatcher.InvokeAsync(new Action(() => {
                this.Close();
            }));
        }
    }
}
