// Stand-in for System.Activities.Statements (Workflow Foundation 4): the composite activities the
// updater's workflows use. Children run in the scope they are declared in.
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace System.Activities.Statements
{
    public sealed class Sequence : Activity
    {
        public Collection<Variable> Variables { get; } = new Collection<Variable>();
        public Collection<Activity> Activities { get; } = new Collection<Activity>();

        internal override void Wykonaj(Zakres wlasny, Zakres zakres)
        {
            var z = new Zakres(zakres);
            foreach (var v in Variables) z.Dodaj(v, v.NowaLokacja(zakres));
            foreach (var a in Activities) a.Uruchom(z);
        }
    }

    public sealed class If : Activity
    {
        public InArgument<bool> Condition { get; set; }
        public Activity Then { get; set; }
        public Activity Else { get; set; }

        /// <summary>
        /// An unset Condition gets an empty argument and reads as false, so Else runs; in WF4
        /// Condition is a required argument, and leaving it unset fails validation.
        /// </summary>
        internal override void Wykonaj(Zakres wlasny, Zakres zakres)
        {
            ((bool)wlasny.Znajdz(Condition).Value ? Then : Else)?.Uruchom(zakres);
        }
    }

    public sealed class ForEach<T> : Activity
    {
        public InArgument<IEnumerable<T>> Values { get; set; }
        public ActivityAction<T> Body { get; set; }

        /// <summary>
        /// An unset Values gives null here and throws NullReferenceException on enumeration; in WF4
        /// Values is required, and leaving it unset fails validation.
        /// </summary>
        internal override void Wykonaj(Zakres wlasny, Zakres zakres)
        {
            foreach (var w in (IEnumerable<T>)wlasny.Znajdz(Values).Value)
                Body?.Wywolaj(w, zakres);
        }
    }

    public sealed class Assign<T> : CodeActivity
    {
        public OutArgument<T> To { get; set; }
        public InArgument<T> Value { get; set; }

        /// <summary>
        /// An unset To gets an empty argument here, so the value is silently dropped; in WF4 both
        /// To and Value are required arguments.
        /// </summary>
        protected override void Execute(CodeActivityContext context) { context.SetValue(To, context.GetValue(Value)); }
    }

    public sealed class AddToCollection<T> : CodeActivity
    {
        public InArgument<ICollection<T>> Collection { get; set; }
        public InArgument<T> Item { get; set; }

        protected override void Execute(CodeActivityContext context) { context.GetValue(Collection).Add(context.GetValue(Item)); }
    }

    public sealed class Throw : CodeActivity
    {
        public InArgument<Exception> Exception { get; set; }

        protected override void Execute(CodeActivityContext context) { throw context.GetValue(Exception); }
    }

    public abstract class Catch
    {
        public abstract Type ExceptionType { get; }
        internal abstract void Obsluz(Exception wyjatek, Zakres zakres);
    }

    public sealed class Catch<TException> : Catch where TException : Exception
    {
        public ActivityAction<TException> Action { get; set; }
        public override Type ExceptionType => typeof(TException);
        internal override void Obsluz(Exception wyjatek, Zakres zakres) { Action?.Wywolaj((TException)wyjatek, zakres); }
    }

    public sealed class TryCatch : Activity
    {
        public Activity Try { get; set; }
        public Collection<Catch> Catches { get; } = new Collection<Catch>();

        /// <summary>The catch with the most derived matching type handles the exception; with none, it goes on.</summary>
        internal override void Wykonaj(Zakres wlasny, Zakres zakres)
        {
            try
            {
                Try?.Uruchom(zakres);
            }
            catch (Exception wyjatek)
            {
                var c = Catches.Where(k => k.ExceptionType.IsInstanceOfType(wyjatek))
                    .OrderBy(k => Catches.Count(i => i.ExceptionType.IsSubclassOf(k.ExceptionType) && i.ExceptionType.IsInstanceOfType(wyjatek)))
                    .FirstOrDefault();
                if (c == null) throw;
                c.Obsluz(wyjatek, zakres);
            }
        }
    }
}
