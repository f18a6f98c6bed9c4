// Stand-in for Telerik.XamarinForms.DataControls (RadListView), built on Xamarin.Forms views: the
// list shows a row for each item of ItemsSource, made from ItemTemplate or ItemTemplateSelector
// with the swipe content under it, in groups when GroupDescriptors are set; TapItem selects the
// item and raises ItemTapped, and NativeControlLoaded is raised at the first layout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls
{
    public class RadListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadListView), null,
            propertyChanged: (b, o, n) => ((RadListView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RadListView), null,
            propertyChanged: (b, o, n) => ((RadListView)b).Refresh());
        public static readonly BindableProperty ItemTemplateSelectorProperty = BindableProperty.Create(nameof(ItemTemplateSelector), typeof(DataTemplateSelector), typeof(RadListView), null,
            propertyChanged: (b, o, n) => ((RadListView)b).Refresh());
        public static readonly BindableProperty ItemSwipeContentTemplateProperty = BindableProperty.Create(nameof(ItemSwipeContentTemplate), typeof(DataTemplate), typeof(RadListView), null,
            propertyChanged: (b, o, n) => ((RadListView)b).Refresh());
        public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(RadListView), null,
            propertyChanged: (b, o, n) => ((RadListView)b).Refresh());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(RadListView), null, BindingMode.TwoWay);
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(RadListView), SelectionMode.Single);
        public static readonly BindableProperty IsItemSwipeEnabledProperty = BindableProperty.Create(nameof(IsItemSwipeEnabled), typeof(bool), typeof(RadListView), false,
            propertyChanged: (b, o, n) => ((RadListView)b).Refresh());
        public static readonly BindableProperty SwipeOffsetProperty = BindableProperty.Create(nameof(SwipeOffset), typeof(Thickness), typeof(RadListView), default(Thickness));
        public static readonly BindableProperty SwipeThresholdProperty = BindableProperty.Create(nameof(SwipeThreshold), typeof(double), typeof(RadListView), 0d);
        /// <summary>
        /// The item, selected, pressed and group header styles and LayoutDefinition are stored but
        /// never read, so rows look the same whatever they hold, unlike Telerik's list, which
        /// applies them.
        /// </summary>
        public static readonly BindableProperty ItemStyleProperty = BindableProperty.Create(nameof(ItemStyle), typeof(ListViewItemStyle), typeof(RadListView), null);
        public static readonly BindableProperty SelectedItemStyleProperty = BindableProperty.Create(nameof(SelectedItemStyle), typeof(ListViewItemStyle), typeof(RadListView), null);
        public static readonly BindableProperty PressedItemStyleProperty = BindableProperty.Create(nameof(PressedItemStyle), typeof(ListViewItemStyle), typeof(RadListView), null);
        public static readonly BindableProperty GroupHeaderStyleProperty = BindableProperty.Create(nameof(GroupHeaderStyle), typeof(ListViewGroupStyle), typeof(RadListView), null);
        public static readonly BindableProperty LayoutDefinitionProperty = BindableProperty.Create(nameof(LayoutDefinition), typeof(ListViewLayoutBase), typeof(RadListView), null);

        readonly ObservableCollection<PropertyGroupDescriptor> groupDescriptors = new ObservableCollection<PropertyGroupDescriptor>();
        readonly DataView dataView;
        bool loaded;

        public RadListView()
        {
            dataView = new DataView(this);
            groupDescriptors.CollectionChanged += (s, e) => Refresh();
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public DataTemplateSelector ItemTemplateSelector { get => (DataTemplateSelector)GetValue(ItemTemplateSelectorProperty); set => SetValue(ItemTemplateSelectorProperty, value); }
        public DataTemplate ItemSwipeContentTemplate { get => (DataTemplate)GetValue(ItemSwipeContentTemplateProperty); set => SetValue(ItemSwipeContentTemplateProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public bool IsItemSwipeEnabled { get => (bool)GetValue(IsItemSwipeEnabledProperty); set => SetValue(IsItemSwipeEnabledProperty, value); }
        public Thickness SwipeOffset { get => (Thickness)GetValue(SwipeOffsetProperty); set => SetValue(SwipeOffsetProperty, value); }
        public double SwipeThreshold { get => (double)GetValue(SwipeThresholdProperty); set => SetValue(SwipeThresholdProperty, value); }
        public ListViewItemStyle ItemStyle { get => (ListViewItemStyle)GetValue(ItemStyleProperty); set => SetValue(ItemStyleProperty, value); }
        public ListViewItemStyle SelectedItemStyle { get => (ListViewItemStyle)GetValue(SelectedItemStyleProperty); set => SetValue(SelectedItemStyleProperty, value); }
        public ListViewItemStyle PressedItemStyle { get => (ListViewItemStyle)GetValue(PressedItemStyleProperty); set => SetValue(PressedItemStyleProperty, value); }
        public ListViewGroupStyle GroupHeaderStyle { get => (ListViewGroupStyle)GetValue(GroupHeaderStyleProperty); set => SetValue(GroupHeaderStyleProperty, value); }
        public ListViewLayoutBase LayoutDefinition { get => (ListViewLayoutBase)GetValue(LayoutDefinitionProperty); set => SetValue(LayoutDefinitionProperty, value); }
        public IList<PropertyGroupDescriptor> GroupDescriptors => groupDescriptors;

        public event EventHandler<ItemTapEventArgs> ItemTapped;
        public event EventHandler NativeControlLoaded;

        /// <summary>The rows as shown: the data items, and a GroupHeaderContext for each group header.</summary>
        public IList<object> Rows { get; private set; } = new List<object>();

        public IDataViewCollection GetDataView() => dataView;

        /// <summary>What a tap on a row does: a group header opens or closes, an item is selected and ItemTapped is raised.</summary>
        public void TapItem(object item)
        {
            if (item is GroupHeaderContext group)
            {
                group.IsExpanded = !group.IsExpanded;
                Refresh();
                return;
            }
            // Multiple acts as Single here: the tapped item replaces SelectedItem, unlike
            // Telerik's list, which keeps every selected item in SelectedItems.
            if (SelectionMode != SelectionMode.None) SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTapEventArgs(item));
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (loaded || width <= 0) return;
            loaded = true;
            NativeControlLoaded?.Invoke(this, EventArgs.Empty);
        }

        void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged n) n.CollectionChanged += OnCollectionChanged;
            dataView.Groups.Clear();
            Refresh();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        /// <summary>
        /// Every change rebuilds a view for each row, with no virtualization, unlike Telerik's
        /// list, which creates views only for the rows in sight.
        /// </summary>
        internal void Refresh()
        {
            var rows = new List<object>();
            var layout = new StackLayout();
            var items = ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            AddRows(items, 0, null, rows, layout);
            Rows = rows;
            Content = layout;
        }

        void AddRows(List<object> items, int level, GroupHeaderContext parent, List<object> rows, StackLayout layout)
        {
            if (level >= groupDescriptors.Count)
            {
                foreach (var item in items)
                {
                    rows.Add(item);
                    var template = ItemTemplateSelector?.SelectTemplate(item, this) ?? ItemTemplate;
                    layout.Children.Add(CreateView(template, item));
                    // Swipe content stays visible under its item while IsItemSwipeEnabled is true,
                    // and SwipeOffset and SwipeThreshold are not used, unlike Telerik's list,
                    // where that content shows only when the user swipes the item.
                    if (IsItemSwipeEnabled && ItemSwipeContentTemplate != null) layout.Children.Add(CreateView(ItemSwipeContentTemplate, item));
                }
                return;
            }
            foreach (var byKey in items.GroupBy(i => groupDescriptors[level].KeyOf(i)))
            {
                var group = dataView.GetGroup(parent, byKey.Key, level, byKey.ToList());
                rows.Add(group);
                layout.Children.Add(CreateView(GroupHeaderTemplate, group));
                if (group.IsExpanded) AddRows(byKey.ToList(), level + 1, group, rows, layout);
            }
        }

        static View CreateView(DataTemplate template, object item)
        {
            object content = template?.CreateContent();
            View view = content is ListViewTemplateCell cell ? cell.View
                : content is ViewCell viewCell ? viewCell.View
                : content as View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            return view;
        }
    }

    public enum SelectionMode { None, Single, Multiple }

    public interface IDataViewCollection
    {
        void CollapseAll();
        void ExpandAll();
    }

    class DataView : IDataViewCollection
    {
        readonly RadListView owner;
        internal readonly List<GroupHeaderContext> Groups = new List<GroupHeaderContext>();

        public DataView(RadListView owner) { this.owner = owner; }

        internal GroupHeaderContext GetGroup(GroupHeaderContext parent, object key, int level, IList<object> items)
        {
            var group = Groups.FirstOrDefault(g => g.Parent == parent && Equals(g.Key, key) && g.Level == level);
            if (group == null) Groups.Add(group = new GroupHeaderContext { Parent = parent, Key = key, Level = level, IsExpanded = true });
            group.Items = items;
            return group;
        }

        public void CollapseAll() => SetAll(false);

        public void ExpandAll() => SetAll(true);

        void SetAll(bool expanded)
        {
            owner.Refresh();
            foreach (var group in Groups) group.IsExpanded = expanded;
            owner.Refresh();
        }
    }
}

namespace Telerik.XamarinForms.DataControls.ListView
{
    public class ItemTapEventArgs : EventArgs
    {
        public ItemTapEventArgs(object item) { Item = item; }
        public object Item { get; }
    }

    [ContentProperty(nameof(View))]
    public class ListViewTemplateCell : BindableObject
    {
        public View View { get; set; }
    }

    public class GroupHeaderContext : BindableObject
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(GroupHeaderContext), true);

        internal GroupHeaderContext Parent { get; set; }
        public object Key { get; internal set; }
        public int Level { get; internal set; }
        public IList<object> Items { get; internal set; }
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public override string ToString() => Key?.ToString();
    }

    public class PropertyGroupDescriptor : BindableObject
    {
        public string PropertyName { get; set; }

        internal object KeyOf(object item) => item?.GetType().GetRuntimeProperty(PropertyName)?.GetValue(item);
    }

    public enum Location { None, Top, Bottom, All }

    public class ListViewItemStyle : BindableObject
    {
        public Color BackgroundColor { get; set; }
        public Color BorderColor { get; set; }
        public double BorderWidth { get; set; }
        public Location BorderLocation { get; set; }
    }

    public class ListViewGroupStyle : BindableObject
    {
        public Color BackgroundColor { get; set; }
    }

    public abstract class ListViewLayoutBase : BindableObject { }

    public class ListViewLinearLayout : ListViewLayoutBase
    {
        public double ItemLength { get; set; }
    }
}
