using System;
using System.ComponentModel;
using System.Globalization;
using Melradex.Software.Shared.Tools;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel
{
    /// <summary>
    /// Class <c>ComponentParameterViewModel</c> wraps a component parameter for display and
    /// validated data entry of its value, unit and value limits.
    /// </summary>

    public class ComponentParameterViewModel : ViewModelBase, IDataErrorInfo
    {


        #region "class fields"

        // buffers the actual input error message
        private string _valueInputErrorMessage;

        // buffers the actual input error message for the min value entry field
        private string _minValueInputErrorMessage;

        // buffers the actual input error message for the max value entry field
        private string _maxValueInputErrorMessage;

        // buffers the actual input error message for the unit entry field
        private string _unitInputErrorMessage;

        // holds the parameter
        private ComponentParameter _model;

        // holds the selected culture for localization
        private CultureInfo _selectedCulture;

        #endregion

        #region "properties"

        /// <summary>
        /// A reference returning the parameter.      
        /// </summary>     
        public ComponentParameter Parameter
        {
            get { return this._model; }
        }

        /// <summary>
        /// A boolean property for indicating if the parameter item is selected.      
        /// </summary>     
        public Boolean IsSelected { get; set; }

        /// <summary>
        /// A boolean property for indicating if the parameter item is chosen.      
        /// </summary>     
        public Boolean IsChosen { get; set; }

        /// <summary>
        /// A string property for the parameter item's display name combined with its symbol name (mathematics).      
        /// </summary>     
        public string Name
        {
            get
            {
                // Without a symbol only the name is shown; otherwise both, e.g. "Width (b)".
                if (String.IsNullOrEmpty(this.Symbol))
                {
                    return this.DisplayName;
                }
                else
                {
                    return DisplayName + " (" + this.Symbol + ")";
                }                          
            }
        }

        /// <summary>
        /// A boolean property for indicating if the parameter item entry mode is SI (metric) 
        /// or Imperial system.      
        /// </summary>     
        public bool SiMode
        {
            get { return this._model.SiMode; }
            set { this._model.SiMode = value; }
        }

        /// <summary>
        /// A localizing property for the parameter item's display name.      
        /// </summary>     
        public LocalizableString LocalizedDisplayName
        {
            get { return this._model.LocalizableTitle; }
        }

        /// <summary>
        /// A string property for the parameter item's display name.      
        /// </summary>     
        public string DisplayName
        {
            get { return this._model.LocalizableTitle.ToString(SelectedCulture); }
            set { this._model.LocalizableTitle.AddString(value, SelectedCulture); }
        }

        /// <summary>
        /// A string property for the component item's id name.      
        /// </summary>     
        public string Id
        {
            get { return _model.Id; }
            set { _model.Id = value; }
        }

        /// <summary>
        /// A string property for the component item's symbol name (mathematics).      
        /// </summary>     
        public string Symbol
        {
            get { return _model.Symbol; }
            set { _model.Symbol = value; }
        }

        /// <summary>
        /// A string property for the parameter item's value (number).      
        /// </summary>     
        public string Value
        {
            get
            {
                // "-" stands for "no value", both when nothing is assigned and when the number is
                // NaN.
                if ((this._model.Value == null) || (double.IsNaN(this._model.Value.Number)))
                {
                    return "-";
                }
                return this._model.Value.Number.ToString();
            }
            set 
            {               
                this._valueInputErrorMessage = ""; // resetting the error info
                // The trimmed text is joined to the current unit and parsed through ValueWithUnit,
                // e.g. "12.5" with unit "mm" becomes "12.5mm". The message is cleared first, so a
                // successful parse leaves no stale message.
                this.ValueWithUnit = value.Trim() + this.Unit; // connecting value and actual unit               
            }
        }

        /// <summary>
        /// A culture info property for the GUI localization.      
        /// </summary>     
        public CultureInfo SelectedCulture
        {
            get
            {
                return this._selectedCulture;
            }

            set
            {
                // The culture is kept per view model, so DisplayName reads and writes that
                // culture's entry of the localizable title.
                this._selectedCulture = value;
                // since this property affects the DisplayName property, need to be notified as well.
                this.OnPropertyChanged("DisplayName");
            }
        }
        
        /// <summary>
        /// A string property for the parameter item's value with its unit obtained by the
        /// embedded physical value class.      
        /// </summary>     
        public string ValueWithUnit
        {
            get
            {
                if ( (this._model.Value== null) || (double.IsNaN(this._model.Value.Number)))
                {
                    return "-";
                }
                return this._model.Value.Value;
            }
            set 
            {
                // An existing value is updated in place and supplies its own error text through
                // its "Value" indexer. Only when no value exists yet is a new one built from the
                // text.
                if (this._model.Value != null)
                {
                    this._model.Value.Value = value;
                    this._valueInputErrorMessage = this._model.Value["Value"];
                    return;
                }
                try
                {
                    this._model.Value = new PhysicalValue(value);
                }
                catch (ApplicationException error)
                {
                     this._valueInputErrorMessage = error.Message;
                }             
            }
        }

        /// <summary>
        /// A string property for the parameter item's unit obtained by the
        /// embedded physical value class.      
        /// </summary>     
        public string Unit
        {
            get 
            {
                return this._model.Value.Unit.ToString();
            }
            set 
            {
                this._unitInputErrorMessage = ""; // resetting the error info
                try
                {
                    // If the unit text cannot be parsed, the constructor throws before the
                    // assignment, so the previous unit stays in place.
                    this._model.Value.Unit = new PhysicalUnit(value);
                }
                catch (ApplicationException error)
                {
                     this._unitInputErrorMessage = error.Message;
                }   
                // changing a unit also changes the unit component for the Value property. So they are connectes. 
                // Changing the unit would change the actual displayed value, therefore this property need also be notified.
                this.OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// A string property for the parameter item's value limit info string.      
        /// </summary>     
        public string ValueLimitsInfo
        {
            get 
            {
                // NaN marks a missing limit. One of four messages is chosen by which limits are
                // set, and each limit carries the unit, e.g. 0 and 100 with "mm" give "0mm" and
                // "100mm".
                if ((!double.IsNaN(this._model.Value.MinValue)) && (!double.IsNaN(this._model.Value.MaxValue)))
                {
                    return String.Format(Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_70, this._model.Value.MinValue.ToString() + this._model.Value.Unit.ToString(), this._model.Value.MaxValue.ToString() + this._model.Value.Unit.ToString());
                }
                if (!double.IsNaN(this._model.Value.MinValue))
                {
                    return String.Format(Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_71, this._model.Value.MinValue.ToString() + this._model.Value.Unit.ToString());
                }
                if (!double.IsNaN(this._model.Value.MaxValue))
                {
                    return String.Format(Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_72, this._model.Value.MaxValue.ToString() + this._model.Value.Unit.ToString());
                }
                return Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_73;
            }            
        }

        /// <summary>
        /// A string property for the parameter item's min value.      
        /// </summary>     
        public string MinValue
        {
            get
            {
                if (double.IsNaN(this._model.Value.MinValue))
                {
                    return "-";
                }
                return this._model.Value.MinValue.ToString();
            }
            set 
            {
                this._minValueInputErrorMessage = ""; // resetting the error info
                string trimmedValue = value.Trim();
                // After trimming, a bare "-" clears the limit by storing NaN, the same marker the
                // getter shows as "-".
                if (trimmedValue.Equals("-"))
                {
                    this._model.Value.MinValue = double.NaN;
                    return;
                }
                double doubleValue;
                // try to parse with the current UI culture first, then with the en-US culture
                if (double.TryParse(trimmedValue, NumberStyles.Float, CultureInfo.CurrentUICulture, out doubleValue))
                {
                    this._model.Value.MinValue = doubleValue;
                    return;
                }
                // The fallback accepts a point decimal under a comma-decimal UI culture: "2.5"
                // fails under de-DE and parses as 2.5 under en-US. "2,5" under an en-US UI fails
                // both times, because NumberStyles.Float does not allow group separators.
                if (double.TryParse(trimmedValue, NumberStyles.Float, new CultureInfo("en-US"), out doubleValue))
                {
                    this._model.Value.MinValue = doubleValue;
                    return;
                }
                // This is reached only when both parses fail; the stored limit keeps its previous
                // value.
                this._minValueInputErrorMessage = Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_57;
            }
        }

        /// <summary>
        /// A string property for the parameter item's max value.      
        /// </summary>     
        public string MaxValue
        {
            get
            {
                if (double.IsNaN(this._model.Value.MaxValue))
                {
                    return "-";
                }
                return this._model.Value.MaxValue.ToString();
            }
            set 
            {
                this._maxValueInputErrorMessage = ""; // resetting the error info
                string trimmedValue = value.Trim();
                // Same rule as for the minimum: a bare "-" removes the limit.
                if (trimmedValue.Equals("-"))
                {
                    this._model.Value.MaxValue = double.NaN;
                    return;
                }
                double doubleValue;
                // try to parse with the current UI culture first, then with the en-US culture
                if (double.TryParse(trimmedValue, NumberStyles.Float, CultureInfo.CurrentUICulture, out doubleValue))
                {
                    this._model.Value.MaxValue = doubleValue;
                    return;
                }
                if (double.TryParse(trimmedValue, NumberStyles.Float, new CultureInfo("en-US"), out doubleValue))
                {
                    this._model.Value.MaxValue = doubleValue;
                    return;
                }
                // Shares the minimum's message; the stored maximum is left unchanged.
                this._maxValueInputErrorMessage = Melradex.Software.Shared.Tools.Localisation.Properties.Resources.Message_57;
            }
        }
     
        #endregion

        #region "constructor"

        /// <summary>
        /// The constructor for a ComponentParameterViewModel instance.      
        /// </summary>
        /// <Param name="model ">
        /// a ComponentParameter instance.              
        /// </Param>
        /// <returns>
        /// a ComponentParameterViewModel instance.      
        /// </returns>
        public ComponentParameterViewModel(ComponentParameter model)
        {
            this._model = model;  // setting the model parameter
            // A placeholder value with NaN and an empty unit ensures that Unit, MinValue, MaxValue
            // and ValueLimitsInfo, which read _model.Value without a null check, have an object to
            // work on. It goes into the SI or imperial slot matching SiMode.
            if (this._model.Value == null)  // check if the value is null
            {
                // setting a new physical value according the the SI mode
                if (model.SiMode)
                {
                    this._model.SiValue = new PhysicalValue(double.NaN, new PhysicalUnit(""));
                }
                else
                {
                    this._model.ImperialValue = new PhysicalValue(double.NaN, new PhysicalUnit(""));
                }
            }
            this.IsSelected = false; // reset the is selected value
            this.IsChosen = true; // set the is chosen value
            // The culture is captured once here; later changes to the active culture take effect
            // only when SelectedCulture is set.
            this._selectedCulture = LocalizableString.ActiveCulture; // use the active culture info for localization
        }

        #endregion

        #region "IDataErrorInfo members"

        /// <summary>
        /// A string property for implementing the IDataErrorInfo interface.               
        /// </summary>    
        public string Error
        {
            get
            {              
                // Every non-empty message of value, min, max and unit is appended in that order,
                // each prefixed with "\r\n", or "" if none is set.
                string errorMessage = "";
                if (!String.IsNullOrEmpty(this._valueInputErrorMessage))
                {
                    errorMessage += "\r\n" + _valueInputErrorMessage;
                }
                if (!String.IsNullOrEmpty(this._minValueInputErrorMessage))
                {
                    errorMessage += "\r\n" + this._minValueInputErrorMessage;
                }
                if (!String.IsNullOrEmpty(this._maxValueInputErrorMessage))
                {
                    errorMessage += "\r\n" + this._maxValueInputErrorMessage;
                }
                if (!String.IsNullOrEmpty(this._unitInputErrorMessage))
                {
                    errorMessage += "\r\n" + this._unitInputErrorMessage;
                }
                return errorMessage;
            }
        }

        /// <summary>
        /// This function realize the IDataErrorInfo interface.               
        /// </summary>    
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    // Value and ValueWithUnit both write the same message, so both fields report
                    // it.
                    case "Value":
                        return this._valueInputErrorMessage;
                    case "ValueWithUnit":
                        return this._valueInputErrorMessage;
                    case "MinValue":
                        return this._minValueInputErrorMessage;
                    case "MaxValue":
                        return this._maxValueInputErrorMessage;
                    case "Unit":
                        return this._unitInputErrorMessage;
                }             
                // Unknown property names report no error.
                return "";
            }
        }

        #endregion
    }
}
