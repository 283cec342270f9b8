/*
 * Makes sure a named subdirectory exists inside a working directory, as a workflow step that fails
 * if the working directory is missing.
 */
using System;
using System.Activities;
using System.IO;

namespace WorkflowWspolne
{
    public sealed class SprawdzPodkatalog : CodeActivity
    {
        public InArgument<string> KatalogRoboczy
        {
            get;
            set;
        }

        public InArgument<string> Podkatalog
        {
            get;
            set;
        }

        protected override void Execute(CodeActivityContext context)
        {
            string katalogRoboczy = context.GetValue(KatalogRoboczy);
            string podkatalog = context.GetValue(Podkatalog);

            DirectoryInfo katalogRoboczyInfo = new DirectoryInfo(katalogRoboczy);
            // The working directory must already exist; if it is missing, the step raises an error
            // instead of creating the subdirectory.
            if (!katalogRoboczyInfo.Exists)
            {
                throw new Exception(string.Format(@"Podany katalog roboczy nie istnieje: ""{0}"".", katalogRoboczy));
            }

            // An existing subdirectory is left alone, so running the step again changes nothing.
            if (!Directory.Exists(Path.Combine(katalogRoboczy, podkatalog)))
            {
                katalogRoboczyInfo.CreateSubdirectory(podkatalog);
            }
        }
    }
}
