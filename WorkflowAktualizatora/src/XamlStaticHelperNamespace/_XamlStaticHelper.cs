using System;
using System.Collections.Generic;
using System.Reflection;
using System.CodeDom.Compiler;

namespace XamlStaticHelperNamespace
{
    // This is the helper class used by the Static resolver
    [GeneratedCodeAttribute("XamlBuildTask", "16.0.0.0")]
    internal class _XamlStaticHelper
    {
        static System.WeakReference schemaContextField;
        static IList<Assembly> assemblyListField;
        internal static System.Xaml.XamlSchemaContext SchemaContext
        {
            get
            {
                System.Xaml.XamlSchemaContext schemaContext = null;
                if (schemaContextField != null)
                {
                    schemaContext = (System.Xaml.XamlSchemaContext)schemaContextField.Target;
                    if ((schemaContext != null))
                    {
                        return schemaContext;
                    }
                }
                if ((AssemblyList.Count > 0))
                {
                    schemaContext = new System.Xaml.XamlSchemaContext(AssemblyList);
                }
                else
                {
                    schemaContext = new System.Xaml.XamlSchemaContext();
                }
                schemaContextField = new System.WeakReference(schemaContext);
                return schemaContext;
            }
        }
        internal static IList<Assembly> AssemblyList
        {
            get
            {
                if ((assemblyListField == null))
                {
                    assemblyListField = LoadAssemblies();
                }
                return assemblyListField;
            }
        }
        static IList<Assembly> LoadAssemblies()
        {
            List<Assembly> loadedAssemblies = new List<Assembly>();
            loadedAssemblies.Add(Load("Microsoft.CSharp, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"));
            loadedAssemblies.Add(Load("mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            loadedAssemblies.Add(Load("PresentationCore, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35"));
            loadedAssemblies.Add(Load("PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35"));
            loadedAssemblies.Add(Load("System.Activities, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35"));
            loadedAssemblies.Add(Load("System.Activities.Presentation, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35"));
            loadedAssemblies.Add(Load("System.Core, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            loadedAssemblies.Add(Load("System.Data, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            loadedAssemblies.Add(Load("System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            loadedAssemblies.Add(Load("System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            loadedAssemblies.Add(Load("System.Runtime.Serialization, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            loadedAssemblies.Add(Load("System.ServiceModel.Activities, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35"));
            loadedAssemblies.Add(Load("System.ServiceModel, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            loadedAssemblies.Add(Load("System.Xaml, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            loadedAssemblies.Add(Load("System.Xml, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            loadedAssemblies.Add(Load("System.Xml.Linq, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            loadedAssemblies.Add(Load("WindowsBase, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35"));
            loadedAssemblies.Add(Load("AgentAktLokalny, Version=2024.2.0.0, Culture=neutral, PublicKeyToken=null"));
            loadedAssemblies.Add(Load("AktualizacjaWspolne, Version=2024.2.0.0, Culture=neutral, PublicKeyToken=null"));
            loadedAssemblies.Add(Load("AktualizatorWspolne, Version=2024.2.0.0, Culture=neutral, PublicKeyToken=null"));
            loadedAssemblies.Add(Load("DaneInstalacjiEncje, Version=2024.2.0.0, Culture=neutral, PublicKeyToken=null"));
            loadedAssemblies.Add(Load("DaneInstalacjiModel, Version=2024.2.0.0, Culture=neutral, PublicKeyToken=null"));
            loadedAssemblies.Add(Load("WorkflowWspolne, Version=2024.2.0.0, Culture=neutral, PublicKeyToken=null"));
            loadedAssemblies.Add(Assembly.GetExecutingAssembly());
            return loadedAssemblies;
        }
        static Assembly Load(string assemblyNameVal)
        {
            AssemblyName assemblyName = new AssemblyName(assemblyNameVal);
            byte[] publicKeyToken = assemblyName.GetPublicKeyToken();
            Assembly tempAssembly = null;
            try
            {
                tempAssembly = Assembly.Load(assemblyName.FullName);
            }
            catch (Exception)
            {
                AssemblyName newAssemblyName = new AssemblyName(assemblyName.Name);
                if ((publicKeyToken != null))
                {
                    newAssemblyName.SetPublicKeyToken(publicKeyToken);
                }
                tempAssembly = Assembly.Load(newAssemblyName);
            }
            return tempAssembly;
        }
    }
}
