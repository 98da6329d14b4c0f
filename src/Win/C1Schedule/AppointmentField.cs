/*
 * Describes one field of an Appointment as a grid-style column: its name, data type, caption,
 * visibility, sort and grouping, with a reflection accessor that reads and writes the Appointment
 * property of the same name. Internal code builds fields through the named constructors, while XML
 * deserialization uses the parameterless one, which is the only path that permits setting Name.
 * The Visible, Sort, GroupIndex and Caption setters ignore changes on hidden fields and raise
 * PropertyChanged only when the value actually changes. CopyTo pushes those four user-adjustable
 * settings onto another field through the same setters.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using C1.C1Schedule;
using C1.Win.C1FlexGrid;
using C1.Win.C1Schedule.Extended.Localization;

namespace C1.Win.C1Schedule
{
    /// <summary>
    /// Appointment or person field.
    /// </summary>
    [XmlRoot(nameof(AppointmentField))]
    [Serializable]
    public class AppointmentField : INotifyPropertyChanged
    {
        private bool _visible;
        private SortFlags _sort;
        private int _groupIndex;
        private string _caption;
        private PropertyInfo _pi;
        private string _name;

        /// <summary>
        /// Set only by the parameterless constructor; it decides whether the Name setter accepts a
        /// value or throws.
        /// </summary>
        private readonly bool _xmlDeserialized;

        #region ** constructors

        internal AppointmentField(string name, Type dataType, bool editable = true, bool hidden = false)
        {
            // The caption starts equal to the name until a caption is given or assigned.
            _caption = _name = name;
            Hidden = hidden;
            DataType = dataType;
            ReadOnly = !editable;

            // A hidden field starts invisible and stays so, because the Visible setter ignores
            // hidden fields.
            _visible = !hidden;
            _sort = SortFlags.None;
            // -1 matches the DefaultValue attribute on GroupIndex, so XmlSerializer omits it when
            // unchanged.
            _groupIndex = -1;

            // Yields null when Appointment has no public property with this name; the accessors
            // below then do nothing.
            _pi = typeof(Appointment).GetProperty(name);
        }
        internal AppointmentField(string name, Type dataType, string caption)
            : this(name, dataType, true, false)
        {
            // Runs after the chained constructor, so this caption replaces the name copied into
            // _caption there.
            _caption = caption;
        }

        /// <summary>
        /// For serialization.
        /// </summary>
        internal AppointmentField()
        {
            // Hidden, DataType, ReadOnly and _pi keep their defaults here; the XmlIgnore members
            // are never restored from XML.
            _xmlDeserialized = true;
            _sort = SortFlags.None;
            _groupIndex = -1;
            _visible = true;
        }
        #endregion

        #region ** public properties

        /// <summary>
        /// Gets field name.
        /// </summary>
        [XmlAttribute]
        [C1Description("AppointmentField.Name", "Field name.")]
        public string Name
        {
            get { return _name; }
            set
            {
                // A code-built field throws here, so its name stays the key it was created with.
                if (_xmlDeserialized)
                    _name = value;
                else
                    throw new NotSupportedException("Setting the Name property is not supported");
            }
        }

        /// <summary>
        /// Gets a value indicating whether field is hidden.
        /// </summary>
        [XmlIgnore]
        [C1Description("AppointmentField.Hidden", "Whether field can be shown and available for sorting, filtering and grouping operations.")]
        public bool Hidden { get; internal set; }

        /// <summary>
        /// Gets field data type.
        /// </summary>
        [XmlIgnore]
        [C1Description("AppointmentField.DataType", "Field data type.")]
        public Type DataType { get; private set; }

        /// <summary>
        /// Gets a value indicating whether field is ReadOnly.
        /// </summary>
        [DefaultValue(true)]
        [XmlIgnore]
        [C1Description("AppointmentField.ReadOnly", "Whether field is editable by end-user.")]
        public bool ReadOnly { get; private set; }

        /// <summary>
        /// Gets a value indicating whether field is visible.
        /// </summary>
        [DefaultValue(true)]
        [XmlAttribute]
        [C1Description("AppointmentField.Visible", "Whether field is visible to end-user.")]
        public bool Visible
        {
            get { return _visible; }
            set
            {
                // For a hidden field, assigning true leaves _visible false and raises no event.
                if (_visible != value && !Hidden)
                {
                    _visible = value;
                    OnPropertyChanged(nameof(Visible));
                }
            }
        }

        /// <summary>
        /// Gets or sets sort options.
        /// </summary>
        [DefaultValue(SortFlags.None)]
        [XmlAttribute]
        [C1Description("AppointmentField.Sort", "Field sort options.")]
        public SortFlags Sort
        {
            get { return _sort; }
            set
            {
                if (_sort != value && !Hidden)
                {
                    _sort = value;
                    OnPropertyChanged(nameof(Sort));
                }
            }
        }

        /// <summary>
        /// Gets or sets column order used to group data. 
        /// </summary>
        [DefaultValue(-1)]
        [XmlAttribute]
        [C1Description("AppointmentField.GroupIndex", "Column order according to which data is grouped.")]
        public int GroupIndex
        {
            get { return _groupIndex; }
            set
            {
                if (_groupIndex != value && !Hidden)
                {
                    _groupIndex = value;
                    OnPropertyChanged(nameof(GroupIndex));
                }
            }
        }

        /// <summary>
        /// Gets or sets value to display as column caption for this field.
        /// </summary>
        [XmlAttribute]
        [C1Description("AppointmentField.Caption", "Value to display column caption for this field.")]
        public string Caption
        {
            get { return _caption; }
            set
            {
                // Strings compare by value, so reassigning equal text raises no event.
                if (_caption != value && !Hidden)
                {
                    _caption = value;
                    OnPropertyChanged(nameof(Caption));
                }
            }
        }

        #endregion

        #region ** internal methods

        internal object GetPropertyValue(Appointment app)
        {
            // Returns null both for a missing property and for a null property value; value types
            // come back boxed.
            return _pi?.GetValue(app, null);
        }

        internal void SetPropertyValue(Appointment app, object value)
        {
            // PropertyInfo.SetValue throws if the value does not match the property type.
            _pi?.SetValue(app, value, null);
        }
        #endregion

        #region ** INotifyPropertyChanged

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occurs when a property changes.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is read once, so no handlers means no call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region ** internal members

        internal void CopyTo(AppointmentField field)
        {
            // Goes through the public setters, so a hidden target keeps its settings, and events
            // fire on the target only for values that differ. Name, Hidden, DataType and ReadOnly
            // are not copied.
            field.Caption = Caption;
            field.Visible = Visible;
            field.Sort = Sort;
            field.GroupIndex = GroupIndex;
        }
        #endregion
    }
}
