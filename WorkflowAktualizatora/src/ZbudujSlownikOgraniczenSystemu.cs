/*
 * Adds one component's constraint dictionary to a system-wide dictionary keyed by component name,
 * and creates the system dictionary on first use. Because OgraniczeniaSystemu is in-out, repeated
 * runs in a workflow collect entries for several components.
 */
using System;
using System.Activities;
using System.Collections.Generic;

namespace WorkflowAktualizatora
{
    public sealed class ZbudujSlownikOgraniczenSystemu : CodeActivity
    {
        public InArgument<String> NazwaSystemu { get; set; }

        public InArgument<String> NazwaKomponentu { get; set; }

        public InArgument<Dictionary<string, string>> OgraniczeniaKomponentu { get; set; }

        public InOutArgument<Dictionary<string, Dictionary<string, string>>> OgraniczeniaSystemu { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            var ograniczeniaKomponentu = context.GetValue(OgraniczeniaKomponentu);
            var ograniczeniaSystemu = context.GetValue(OgraniczeniaSystemu);
            var nazwaSystemu = context.GetValue(NazwaSystemu);
            var nazwaKomponentu = context.GetValue(NazwaKomponentu);

            if (ograniczeniaSystemu == null)
            {
                ograniczeniaSystemu = new Dictionary<string, Dictionary<string, string>>();
            }

            // Dictionary.Add throws if the component name is already present or is null, so each
            // component can be added only once per dictionary.
            ograniczeniaSystemu.Add(nazwaKomponentu, ograniczeniaKomponentu);

            context.SetValue(OgraniczeniaSystemu, ograniczeniaSystemu);
        }
    }
}
