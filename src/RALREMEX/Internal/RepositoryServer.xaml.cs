/*
 * Manages the visibility of the callback-server element and the shape of a path element, and
 * starts a background step once per instance. The static constructor calls ContextInfo.StopList
 * once, before any instance exists. Each element's Tag is read as "state-value" text. ComputeInfo
 * sets a new geometry only when the Tag does not already start with "Apache", and always leaves
 * both elements visible. The threadServer flag guards CalcInfo.
 */
using System;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using RALREMEX.Internal;
using RALREMEX.Pane;
using RALREMEX.Pane.My;
using RALREMEX_HelpResource;

namespace RALREMEX.Internal
{
    public partial class RepositoryServer
    {
        bool threadServer = false;

        static RepositoryServer()
        {
            ContextInfo.StopList();
        }

        public RepositoryServer()
        {
            InitializeComponent();
            // For example, a Tag of "0-5" splits to "0" and collapses the element, while "1-5"
            // shows it. A null Tag becomes "" through Convert.ToString, so the element is visible.
            m_CallbackServer.Visibility =
                Convert.ToString(m_CallbackServer.Tag).Split(Convert.ToChar("-"))[0] == "0"
                ? Visibility.Collapsed : Visibility.Visible;
        }

        void SetupInfo(object i, RoutedEventArgs pol)
        {
            ContextInfo.StopList("Apache_Server");
        }

        void ComputeInfo(double setup, PathFigure caller, int tempHigh)
        {
            if (Convert.ToString(userControl.Tag).Split(Convert.ToChar("-"))[0] != "Apache")
            {
                userControl.Data = new PathGeometry(new[] { caller });
                // The Tag records the current source, for example "Apache-3", so later calls with
                // the same source keep the existing geometry.
                userControl.Tag = string.Format("Apache-{0}", tempHigh);
            }
            userControl.Visibility = Visibility.Visible;
            m_CallbackServer.Tag = string.Format("1-{0}", tempHigh);
            m_CallbackServer.Visibility = Visibility.Visible;
        }

        void CalcInfo(double v, PathFigure attr)
        {

            if (!threadServer)
            {
                try
                {
                    if (v > 0)
                        Task.Factory.StartNew(() =>
                        {
                        });
                    else
                        Task.Factory.StartNew(() => Apache_Method._Apache_Server = "None");
                }
                catch { }
                // This is set after the try block, so CalcInfo starts at most one task per
                // instance even when starting it fails.
                threadServer = true;
            }
        }

    }
}
