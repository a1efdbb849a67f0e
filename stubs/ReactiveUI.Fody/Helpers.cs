// Stand-in for ReactiveUI.Fody's helpers: the [Reactive] and [ObservableAsProperty] attributes that
// the build-time weaver (stubs/ReactiveUI.Fody.Weaver) acts on, and ToPropertyEx, which stores the
// ObservableAsPropertyHelper in the field "$Name" that the woven getter returns the value of.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Reflection;
using System.Reactive.Linq;

namespace ReactiveUI.Fody.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReactiveAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class ObservableAsPropertyAttribute : Attribute
    {
    }

    public static class ObservableAsPropertyExtensions
    {
        public static ObservableAsPropertyHelper<TRet> ToPropertyEx<TObj, TRet>(this IObservable<TRet> item, TObj source, Expression<Func<TObj, TRet>> property,
            TRet initialValue = default, bool deferSubscription = false, IScheduler scheduler = null) where TObj : ReactiveObject
        {
            var name = ((MemberExpression)property.Body).Member.Name;
            FieldInfo field = null;
            for (var type = source.GetType(); field == null && type != null; type = type.BaseType)
            {
                field = type.GetField("$" + name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            }

            var helper = item.ToProperty(source, property, initialValue, deferSubscription, scheduler);
            (field ?? throw new InvalidOperationException($"{name} is not an [ObservableAsProperty] woven by ReactiveUI.Fody")).SetValue(source, helper);
            return helper;
        }
    }
}

namespace ReactiveUI.Legacy
{
    /// <summary>ReactiveUI's removed ReactiveList: a collection with an observable of its changes.</summary>
    public class ReactiveList<T> : ObservableCollection<T>
    {
        public ReactiveList()
        {
        }

        public ReactiveList(IEnumerable<T> items) : base(items)
        {
        }

        public IObservable<NotifyCollectionChangedEventArgs> Changed => Observable.FromEventPattern<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
            h => CollectionChanged += h, h => CollectionChanged -= h).Select(x => x.EventArgs);
    }
}
