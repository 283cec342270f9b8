// Stand-in for System.Activities (Workflow Foundation 4): arguments, variables and delegate
// arguments. An argument holds the expression it is bound to, evaluated in the declaring scope.
using System.Activities.Expressions;
using System.Linq.Expressions;

namespace System.Activities
{
    public enum ArgumentDirection { In, Out, InOut }

    public abstract class Argument
    {
        public abstract ArgumentDirection Direction { get; }
        /// <summary>
        /// Typed as ActivityWithResult for every argument here, so an expression of the wrong type
        /// fails with InvalidCastException only when the argument is evaluated; in WF4,
        /// InArgument&lt;T&gt; exposes it as Activity&lt;T&gt;, and OutArgument&lt;T&gt; and
        /// InOutArgument&lt;T&gt; as Activity&lt;Location&lt;T&gt;&gt;, so the mismatch is caught
        /// at compile time.
        /// </summary>
        public ActivityWithResult Expression { get; set; }

        internal abstract Location NowaLokacja();
        /// <summary>The location the activity's run uses for this argument.</summary>
        internal virtual Location Wejscie(Zakres zakres) => NowaLokacja();
        internal virtual void Wyjscie(Location wlasna, Zakres zakres) { }
    }

    public sealed class InArgument<T> : Argument
    {
        public InArgument() { }
        public InArgument(T constValue) { Expression = new Literal<T>(constValue); }
        public InArgument(Variable variable) { Expression = new VariableValue<T>(variable); }
        public InArgument(DelegateArgument delegateArgument) { Expression = new DelegateArgumentValue<T>(delegateArgument); }
        public InArgument(Activity<T> expression) { Expression = expression; }
        public InArgument(Expression<Func<ActivityContext, T>> expression) { Expression = new LambdaValue<T>(expression); }

        public override ArgumentDirection Direction => ArgumentDirection.In;

        public T Get(ActivityContext context) => context.GetValue(this);

        internal override Location NowaLokacja() => new Location<T>();
        internal override Location Wejscie(Zakres zakres)
            => new Location<T> { Value = Expression == null ? default(T) : ((Activity<T>)Expression).Oblicz(zakres) };

        public static implicit operator InArgument<T>(T constValue) => new InArgument<T>(constValue);
        public static implicit operator InArgument<T>(Variable variable) => new InArgument<T>(variable);
        public static implicit operator InArgument<T>(DelegateArgument delegateArgument) => new InArgument<T>(delegateArgument);
        public static implicit operator InArgument<T>(Activity<T> expression) => new InArgument<T>(expression);
    }

    public sealed class OutArgument<T> : Argument
    {
        public OutArgument() { }
        public OutArgument(Variable variable) { Expression = new VariableReference<T>(variable); }
        public OutArgument(Activity<Location<T>> expression) { Expression = expression; }

        public override ArgumentDirection Direction => ArgumentDirection.Out;

        public T Get(ActivityContext context) => context.GetValue(this);

        internal override Location NowaLokacja() => new Location<T>();
        internal override void Wyjscie(Location wlasna, Zakres zakres)
        {
            if (Expression != null) ((Activity<Location<T>>)Expression).Oblicz(zakres).Value = ((Location<T>)wlasna).Value;
        }

        public static implicit operator OutArgument<T>(Variable variable) => new OutArgument<T>(variable);
        public static implicit operator OutArgument<T>(Activity<Location<T>> expression) => new OutArgument<T>(expression);
    }

    public sealed class InOutArgument<T> : Argument
    {
        public InOutArgument() { }
        public InOutArgument(Variable variable) { Expression = new VariableReference<T>(variable); }
        public InOutArgument(Activity<Location<T>> expression) { Expression = expression; }

        public override ArgumentDirection Direction => ArgumentDirection.InOut;

        public T Get(ActivityContext context) => context.GetValue(this);

        internal override Location NowaLokacja() => new Location<T>();
        /// <summary>Shares the bound location, so changes are seen at once by the binding's owner.</summary>
        internal override Location Wejscie(Zakres zakres)
            => Expression == null ? NowaLokacja() : ((Activity<Location<T>>)Expression).Oblicz(zakres);

        public static implicit operator InOutArgument<T>(Variable variable) => new InOutArgument<T>(variable);
        public static implicit operator InOutArgument<T>(Activity<Location<T>> expression) => new InOutArgument<T>(expression);
    }

    public abstract class Variable
    {
        public string Name { get; set; }
        internal abstract Location NowaLokacja(Zakres zakres);
    }

    public sealed class Variable<T> : Variable
    {
        public Variable(string name) { Name = name; }
        public Variable(string name, Expression<Func<ActivityContext, T>> defaultExpression) : this(name) { Default = new LambdaValue<T>(defaultExpression); }

        public Activity<T> Default { get; set; }

        public T Get(ActivityContext context) => context.Daj<T>(this);

        internal override Location NowaLokacja(Zakres zakres)
            => new Location<T> { Value = Default == null ? default(T) : Default.Oblicz(zakres) };
    }

    public abstract class DelegateArgument
    {
        public string Name { get; set; }
    }

    public sealed class DelegateInArgument<T> : DelegateArgument
    {
        public DelegateInArgument(string name) { Name = name; }

        public T Get(ActivityContext context) => context.Daj<T>(this);
    }

    public sealed class ActivityAction<T>
    {
        public DelegateInArgument<T> Argument { get; set; }
        public Activity Handler { get; set; }

        /// <summary>Runs the handler with the argument bound to <paramref name="wartosc"/>.</summary>
        internal void Wywolaj(T wartosc, Zakres zakres)
        {
            if (Handler == null) return;
            var z = new Zakres(zakres);
            if (Argument != null) z.Dodaj(Argument, new Location<T> { Value = wartosc });
            Handler.Uruchom(z);
        }
    }
}
