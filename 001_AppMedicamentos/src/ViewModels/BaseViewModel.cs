using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Enumerators;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using AppMedicamentos.Interface;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    /// <summary>Class to internal the BaseView</summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        #region Members

        /// <summary>The urls</summary>
        public UrlMedicamentos _urls;

        /// <summary>The analytics service</summary>
        public IAnalyticsService analyticsService;
        #endregion

        #region Directives
        /// <summary>The log</summary>
        public ILog Log;

        #endregion
        /// <summary>
        /// sets is busy property.
        /// Is true if a call to the api is on process.
        /// </summary>
        private bool isBusy;
        #region Properties
        /// <summary>Gets or sets the is busy.</summary>
        /// <value>The is busy.</value>
        public bool IsBusy
        {
            get => isBusy;
            // CallerMemberName supplies "IsBusy" as the property name, so bindings on IsBusy are
            // notified.
            set => SetProperty(ref isBusy, value);
        }

        /// <summary>
        /// sets title property.
        /// Is the title type.
        /// </summary>
        private string title = string.Empty;

        /// <summary>Gets or sets the title.</summary>
        /// <value>The title.</value>
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <typeparam name="T">Type variable</typeparam>
        /// <param name="backingStore">The backing store.</param>
        /// <param name="value">The value.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="onChanged">The on changed.</param>
        /// <returns>True if exists a property change.</returns>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            // Setting an equal value returns false and raises no event. This avoids redundant
            // notifications and update loops between two-way bindings.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            // The field is assigned before onChanged and PropertyChanged run, so both see the new
            // value.
            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #endregion

        #region Events
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The handler is copied to a local first, so a handler unsubscribed between the null
            // check and the call cannot cause a null dereference.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
