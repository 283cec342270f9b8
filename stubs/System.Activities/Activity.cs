// Stand-in for System.Activities (Workflow Foundation 4), which Mono lacks: activities, contexts,
// locations and WorkflowInvoker, run synchronously in process. Each activity binds its public
// argument properties into its own scope; composite children see the variables of enclosing scopes,
// an Implementation sees only the arguments of the activity that owns it.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace System.Activities
{
    internal sealed class Zakres
    {
        private readonly Zakres fRodzic;
        private readonly Dictionary<object, Location> fLokacje = new Dictionary<object, Location>();

        internal Zakres(Zakres rodzic) { fRodzic = rodzic; }

        internal void Dodaj(object klucz, Location lokacja) { fLokacje[klucz] = lokacja; }

        internal Location Znajdz(object klucz)
        {
            if (klucz == null) throw new ArgumentNullException("argument");
            for (var z = this; z != null; z = z.fRodzic)
                if (z.fLokacje.TryGetValue(klucz, out var l)) return l;
            // A variable or argument that is not visible is reported here only when an expression
            // reads it, as InvalidOperationException; WF4 finds such a reference while validating
            // the workflow and throws InvalidWorkflowException before anything runs.
            throw new InvalidOperationException(string.Format("'{0}' nie jest widoczny w tym zakresie działania.", klucz));
        }
    }

    public abstract class Location
    {
        public object Value { get => WartoscObiektu; set => WartoscObiektu = value; }
        internal abstract object WartoscObiektu { get; set; }
    }

    public class Location<T> : Location
    {
        public new virtual T Value { get; set; }
        internal override object WartoscObiektu { get => Value; set => Value = value == null ? default(T) : (T)value; }
    }

    public abstract class Activity
    {
        private Activity fImplementacja;
        private List<KeyValuePair<string, Argument>> fArgumenty;

        protected virtual Func<Activity> Implementation { get; set; }

        internal virtual void Przygotuj() { }

        /// <summary>Arguments by property name; a null property gets an empty argument, as in WF4.</summary>
        private List<KeyValuePair<string, Argument>> Argumenty()
        {
            if (fArgumenty == null)
            {
                Przygotuj();
                fArgumenty = new List<KeyValuePair<string, Argument>>();
                foreach (var p in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => typeof(Argument).IsAssignableFrom(p.PropertyType)))
                {
                    var a = (Argument)p.GetValue(this);
                    if (a == null && p.CanWrite && !p.PropertyType.IsAbstract)
                    {
                        a = (Argument)Activator.CreateInstance(p.PropertyType);
                        p.SetValue(this, a);
                    }
                    if (a != null) fArgumenty.Add(new KeyValuePair<string, Argument>(p.Name, a));
                }
            }
            return fArgumenty;
        }

        /// <summary>Runs the activity declared in <paramref name="zakres"/>: In values are taken and
        /// InOut locations shared on entry, Out values copied back on successful completion.</summary>
        internal void Uruchom(Zakres zakres)
        {
            var wlasny = new Zakres(null);
            foreach (var a in Argumenty())
            {
                var l = a.Value.Wejscie(zakres);
                wlasny.Dodaj(a.Value, l);
                wlasny.Dodaj(a.Key, l);
            }
            Wykonaj(wlasny, zakres);
            foreach (var a in Argumenty().Where(a => a.Value.Direction == ArgumentDirection.Out))
                a.Value.Wyjscie(wlasny.Znajdz(a.Value), zakres);
        }

        internal IDictionary<string, object> UruchomGlowna(IDictionary<string, object> wejscia)
        {
            var argumenty = Argumenty();
            foreach (var nazwa in wejscia.Keys)
                if (!argumenty.Any(a => a.Key == nazwa && a.Value.Direction != ArgumentDirection.Out))
                    throw new ArgumentException(string.Format("Działanie główne nie ma argumentu wejściowego '{0}'.", nazwa), "inputs");
            var wlasny = new Zakres(null);
            foreach (var a in argumenty)
            {
                var l = a.Value.NowaLokacja();
                if (a.Value.Direction != ArgumentDirection.Out && wejscia.TryGetValue(a.Key, out var w)) l.Value = w;
                wlasny.Dodaj(a.Value, l);
                wlasny.Dodaj(a.Key, l);
            }
            Wykonaj(wlasny, null);
            return argumenty.Where(a => a.Value.Direction != ArgumentDirection.In).ToDictionary(a => a.Key, a => wlasny.Znajdz(a.Value).Value);
        }

        /// <summary>Runs the body: by default the Implementation, whose scope is this activity's arguments.</summary>
        internal virtual void Wykonaj(Zakres wlasny, Zakres zakres)
        {
            if (fImplementacja == null && Implementation != null) fImplementacja = Implementation();
            fImplementacja?.Uruchom(wlasny);
        }
    }

    /// <summary>Base of expressions; they are evaluated in the scope of the argument that holds them.</summary>
    public abstract class ActivityWithResult : Activity
    {
        internal override void Wykonaj(Zakres wlasny, Zakres zakres) { }
    }

    public abstract class Activity<TResult> : ActivityWithResult
    {
        internal abstract TResult Oblicz(Zakres zakres);
    }

    public abstract class CodeActivity : Activity
    {
        protected abstract void Execute(CodeActivityContext context);

        /// <summary>
        /// Arguments here are bound by reflection whatever an override does; in WF4 the base method
        /// declares them, so an override that neither calls it nor binds them leaves them
        /// undeclared.
        /// </summary>
        protected virtual void CacheMetadata(CodeActivityMetadata metadata) { }

        internal override void Przygotuj()
        {
            var metadane = new CodeActivityMetadata(new List<string>());
            CacheMetadata(metadane);
            if (metadane.Bledy.Count > 0)
                throw new InvalidWorkflowException(GetType().Name + ": " + string.Join(" ", metadane.Bledy));
        }

        internal override void Wykonaj(Zakres wlasny, Zakres zakres) { Execute(new CodeActivityContext(wlasny)); }
    }

    public struct CodeActivityMetadata
    {
        internal readonly List<string> Bledy;
        internal CodeActivityMetadata(List<string> bledy) { Bledy = bledy; }
        public void AddValidationError(string validationErrorMessage) { Bledy.Add(validationErrorMessage); }
    }

    public class InvalidWorkflowException : Exception
    {
        public InvalidWorkflowException(string message) : base(message) { }
    }

    public class ActivityContext
    {
        internal readonly Zakres Zakres;
        internal ActivityContext(Zakres zakres) { Zakres = zakres; }

        internal T Daj<T>(object klucz) => (T)Zakres.Znajdz(klucz).Value;
        internal void Ustaw<T>(object klucz, T wartosc) { ((Location<T>)Zakres.Znajdz(klucz)).Value = wartosc; }

        public T GetValue<T>(InArgument<T> argument) => Daj<T>(argument);
        public T GetValue<T>(OutArgument<T> argument) => Daj<T>(argument);
        public T GetValue<T>(InOutArgument<T> argument) => Daj<T>(argument);
        public void SetValue<T>(OutArgument<T> argument, T value) => Ustaw(argument, value);
        public void SetValue<T>(InOutArgument<T> argument, T value) => Ustaw(argument, value);
    }

    public sealed class CodeActivityContext : ActivityContext
    {
        internal CodeActivityContext(Zakres zakres) : base(zakres) { }
    }

    public sealed class WorkflowInvoker
    {
        private readonly Activity fWorkflow;

        public WorkflowInvoker(Activity workflow) { fWorkflow = workflow ?? throw new ArgumentNullException("workflow"); }

        public IDictionary<string, object> Invoke(IDictionary<string, object> inputs) => Invoke(fWorkflow, inputs);

        /// <summary>Runs the workflow on the calling thread; an unhandled exception leaves it as thrown.</summary>
        public static IDictionary<string, object> Invoke(Activity workflow, IDictionary<string, object> inputs)
            => workflow.UruchomGlowna(inputs ?? new Dictionary<string, object>());
    }
}
