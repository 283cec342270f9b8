// Stand-in for System.Activities.Expressions (Workflow Foundation 4): the expressions arguments and
// variables are bound to. Values are read, references give the location itself.
using System.Linq.Expressions;

namespace System.Activities.Expressions
{
    /// <summary>
    /// Any T is accepted here; WF4 allows only value types and immutable types such as string as
    /// literals and gives a validation error for other reference types.
    /// </summary>
    public sealed class Literal<T> : Activity<T>
    {
        public Literal(T value) { Value = value; }
        public T Value { get; set; }
        internal override T Oblicz(Zakres zakres) => Value;
    }

    public sealed class VariableValue<T> : Activity<T>
    {
        public VariableValue(Variable variable) { Variable = variable; }
        public Variable Variable { get; set; }
        internal override T Oblicz(Zakres zakres) => (T)zakres.Znajdz(Variable).Value;
    }

    public sealed class VariableReference<T> : Activity<Location<T>>
    {
        public VariableReference(Variable variable) { Variable = variable; }
        public Variable Variable { get; set; }
        internal override Location<T> Oblicz(Zakres zakres) => (Location<T>)zakres.Znajdz(Variable);
    }

    public sealed class DelegateArgumentValue<T> : Activity<T>
    {
        public DelegateArgumentValue(DelegateArgument delegateArgument) { DelegateArgument = delegateArgument; }
        public DelegateArgument DelegateArgument { get; set; }
        internal override T Oblicz(Zakres zakres) => (T)zakres.Znajdz(DelegateArgument).Value;
    }

    /// <summary>An argument, by name, of the activity whose Implementation holds this expression.</summary>
    public sealed class ArgumentReference<T> : Activity<Location<T>>
    {
        public ArgumentReference(string argumentName) { ArgumentName = argumentName; }
        public string ArgumentName { get; set; }
        internal override Location<T> Oblicz(Zakres zakres) => (Location<T>)zakres.Znajdz(ArgumentName);
    }

    public sealed class LambdaValue<TResult> : Activity<TResult>
    {
        private readonly Expression<Func<ActivityContext, TResult>> fWyrazenie;
        private Func<ActivityContext, TResult> fFunkcja;

        public LambdaValue(Expression<Func<ActivityContext, TResult>> lambdaValue)
        {
            fWyrazenie = lambdaValue ?? throw new ArgumentNullException("lambdaValue");
        }

        internal override TResult Oblicz(Zakres zakres) => (fFunkcja ?? (fFunkcja = fWyrazenie.Compile()))(new ActivityContext(zakres));
    }
}
