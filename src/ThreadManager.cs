/*
 * Lets background threads update WPF controls. Each setter runs its assignment through the
 * application dispatcher's Invoke, which blocks the caller until the UI thread has applied the
 * change.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace BelteLor
{
    static class ThreadManager
    {

        public static void Set_Label_Text(Label lbl, string text)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                lbl.Content = text;
            });
        }

        public static void Set_Datagrid_ItemSource(DataGrid dg, IEnumerable itemSource)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                dg.ItemsSource = itemSource;
            });

        }

        public static void Set_Button_Enabled(Button btn, bool enabled)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                btn.IsEnabled = enabled;
            });
        }

    }
}
