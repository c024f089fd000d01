/*
 * A WPF dialog that edits a ConnectionServiceCase through a working template set as the window's
 * DataContext. Given an existing case, it edits a clone in modify mode; given null, it starts a
 * new case named "New Service Case". The bound properties read and write the template, and
 * SCLoadSource converts between long display names and LoadSource values. On OK the template goes
 * to the controller's modify or add call, and the window closes only when that call returns true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

using IXRARIX.Core.Utility;

using IXRARIX.Data.Load;
using IXRARIX.Data.Management;

namespace IXRARIX.VAConnect
{
    public partial class CreateModifyServiceCase : Window, INotifyPropertyChanged
    {

#region constructor

        /// <summary>
        /// Working copy that every bound property reads and writes; mOriginal is only passed to the
        /// controller on OK.
        /// </summary>
        ConnectionServiceCase mTemplate;
        ConnectionServiceCase mOriginal;
        /// <summary>
        /// True when an existing case was passed in, which makes OK call ModifyServiceCase instead
        /// of AddServiceCase.
        /// </summary>
        bool mModify;

        public CreateModifyServiceCase(
            ConnectionServiceCase original,
            Window owner)
        {
            Owner = owner;
            InitializeComponent();
            mOriginal = original;
            if (mOriginal != null)
            {
                // Bindings write to this clone rather than to mOriginal, and OK passes both to
                // ModifyServiceCase.
                mTemplate = mOriginal.Clone();
                mModify = true;
            }
            else
            {
                mTemplate = new ConnectionServiceCase { Name = "New Service Case" };
                mModify = false;
            }
            // Binding against the window itself lets the XAML reach these properties directly.
            DataContext = this;
        }

#endregion

#region Model

        public string SCName
        {
            get { return mTemplate.Name; }
            // A null or empty name is ignored and the template keeps its previous name.
            set { if (!String.IsNullOrEmpty(value)) { mTemplate.Name = value; } }
        }

        public string SCLoadSource
        {
            get
            {
                return LoadUtilities.LoadSourceNameLong(mTemplate.LoadSource);
            }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    // A name that matches no load source leaves the template unchanged and raises
                    // no notifications.
                    LoadSource? source =
                        LoadUtilities.FindLoadSourceFromName(value);
                    if (source != null)
                    {
                        mTemplate.LoadSource = (LoadSource)source;
                        // These notifications make bound controls re-read the pattern properties
                        // after the load source changes.
                        OnPropertyChanged("CanHavePattern");
                        OnPropertyChanged("LiveLoadPattern");
                    }
                }
            }
        }

        public bool SCIncludeInBC
        {
            get { return mTemplate.IncludeInBuildingCodes; }
            set { mTemplate.IncludeInBuildingCodes = value; }
        }

        public IEnumerable<String> LoadSourceOptions
        {
            get
            {
                // Steps through the enum with ++ from Dead_Loads and stops before LastLoadSource,
                // so LastLoadSource itself is never offered.
                for (LoadSource source = LoadSource.Dead_Loads;
                    source < LoadUtilities.LastLoadSource; ++source)
                {
                    yield return LoadUtilities.LoadSourceNameLong(source);
                }
            }
        }

        public int LiveLoadPattern
        {
            get { return mTemplate.LoadPattern; }
            set { mTemplate.LoadPattern = value; }
        }

        public bool CanHavePattern
        {
            get
            {
                // A pattern applies only to a user-defined case that is not directional.
                return mTemplate.IsUserDefined && !mTemplate.IsDirectional;
            }
        }

#endregion

#region Event Handlers

        void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus to the button makes a text box bound with WPF's default LostFocus
            // trigger commit its pending value before the template is used.
            OKButton.Focus();
            if (mModify)
            {
                if (VAC.Controller.ModifyServiceCase(mOriginal, mTemplate))
                    Close();
                else
                {
                    // When the modify fails the window stays open, and the original is looked up
                    // again by its name so a retry passes the case the load case manager currently
                    // holds.
                    mOriginal = VAC.Controller.LoadCaseManager.FindServiceCase(mOriginal.Name);
                    Debugging.AssertObject(mOriginal,
                        "Failed to find the service case we set out to modify");
                }
            }
            else
            {
                // A failed add leaves the window open with the template intact for another
                // attempt.
                if (VAC.Controller.AddServiceCase(mTemplate))
                    Close();
            }
        }

#endregion

#region Support

        void OnPropertyChanged(String propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this,
                    new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

#endregion

    } // end of CreateModifyServiceCase class definition
} // end of namespace VAConnect
