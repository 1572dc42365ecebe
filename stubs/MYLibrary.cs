// Stand-in for the maker's MYLibrary (not to be had here): the members that Config and the plug-in use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using MYLibrary.DataAnnotations_Shared;

namespace MYLibrary.Bindings
{
    public class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void UpdateProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

namespace MYLibrary.DataAnnotations_Shared
{
    public class OrderAttribute : Attribute
    {
        public OrderAttribute(int order) => Order = order;

        public int Order { get; }
    }
}

namespace MYLibrary.Controls.PropertyGrid
{
    public class PropertyGridHelper
    {
        private readonly object source_;
        private readonly string name_;
        private readonly string caption_;

        public PropertyGridHelper(object source, string name, string caption)
        {
            source_ = source;
            name_ = name;
            caption_ = caption;
        }

        // A header row with the name and caption, then per property in [Order] its name and a TextBox bound to it.
        public Control GeneratePropertyGrid()
        {
            var _Grid = new TableLayoutPanel { ColumnCount = 2, AutoSize = true };
            _Grid.Controls.Add(new Label { Text = name_ });
            _Grid.Controls.Add(new Label { Text = caption_ });
            foreach (var _Property in source_.GetType().GetProperties().OrderBy(p => p.GetCustomAttribute<OrderAttribute>()?.Order))
            {
                _Grid.Controls.Add(new Label { Text = _Property.Name });
                var _Box = new TextBox { Name = _Property.Name };
                _Box.DataBindings.Add("Text", source_, _Property.Name, true, DataSourceUpdateMode.OnPropertyChanged);
                _Grid.Controls.Add(_Box);
            }
            return _Grid;
        }
    }
}
