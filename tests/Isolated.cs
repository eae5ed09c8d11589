// Runs a test body as a fresh program start: in its own AssemblyLoadContext, so the engine, the
// game's singletons and every static start anew, with the save folder the caller names.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Isolated
    {
        class Context : AssemblyLoadContext
        {
            public Context() : base(true) { }

            protected override Assembly Load(AssemblyName name)
            {
                // xunit stays shared, so its assertion exceptions reach the runner as they are.
                if (name.Name.StartsWith("xunit")) return null;
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }

        /// <summary>
        /// Runs the public static method of the test class in a new program start; returns the save
        /// folder (a new empty one unless given, so a second run can start on the first one's saves).
        /// The console is put back afterwards, so a run may keep its log (Play.Log).
        /// </summary>
        public static string Run(Type type, string method, string saveDir = null)
        {
            saveDir = saveDir ?? Directory.CreateTempSubdirectory("match3-").FullName;
            Environment.SetEnvironmentVariable("MATCH3_SAVE_DIR", saveDir);
            var console = Console.Out;
            var context = new Context();
            try
            {
                var assembly = context.LoadFromAssemblyPath(type.Assembly.Location);
                assembly.GetType(type.FullName).GetMethod(method).Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                Console.SetOut(console);
                context.Unload();
            }
            return saveDir;
        }
    }
}
