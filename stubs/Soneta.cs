// Stand-in for the ERP host's Soneta.Business and Soneta.Types, with only the members the plug-in calls.
// The host's database is not rebuilt: a session keeps its rows in memory.
using System;
using System.Collections.Generic;

namespace Soneta.Types
{
    public enum ControlEditKind
    {
        LookupList
    }

    public class CaptionAttribute : Attribute
    {
        public CaptionAttribute(string caption) { }
    }

    public class ControlEditAttribute : Attribute
    {
        public ControlEditAttribute(ControlEditKind kind) { }
    }
}

namespace Soneta.Business
{
    public class ContextAttribute : Attribute
    {
        public bool Required { get; set; } = true;
    }

    public interface ITransaction : IDisposable
    {
        void CommitUI();
    }

    public class Session
    {
        public List<Row> Rows { get; } = [];

        public ITransaction Logout(bool editMode) => new Transaction();

        public T AddRow<T>(T row) where T : Row
        {
            row.Session = this;
            Rows.Add(row);
            return row;
        }

        /// <summary>
        /// CommitUI and Dispose do nothing in this stub, so edits stand without a commit, unlike
        /// Soneta.Business, where a transaction disposed before it is committed rolls its edits
        /// back.
        /// </summary>
        class Transaction : ITransaction
        {
            public void CommitUI() { }

            public void Dispose() { }
        }
    }

    public abstract class Row
    {
        public Session Session { get; internal set; } = null!;

        public void Delete() => Session.Rows.Remove(this);
    }

    public class Context(Session session)
    {
        private readonly Dictionary<Type, object> items = [];

        public Session Session => session;

        public object? this[Type type, bool required] =>
            items.TryGetValue(type, out object? value) || !required ? value : throw new KeyNotFoundException(type.Name);

        public void Set(object value) => items[value.GetType()] = value;

        public void Remove(Type type) => items.Remove(type);
    }

    public class ContextBase(Context context)
    {
        public Context Context => context;

        public Session Session => context.Session;
    }

    public class QueryContextInformation(Func<object, object?> accept)
    {
        public static QueryContextInformation Create<T>(Func<T, object?> accept) => new(pars => accept((T)pars));

        public object? Accept(object pars) => accept(pars);
    }
}
