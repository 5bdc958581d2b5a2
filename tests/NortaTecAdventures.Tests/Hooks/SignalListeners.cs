using System;
using System.Linq;
using System.Reflection;

namespace NortaTecAdventures.Tests.Hooks
{
    /// <summary>
    /// The scene scripts add listeners to the static signals and never remove them (they live as
    /// long as the game). A test that made one takes its listeners off again here, so that later
    /// tests in the process do not run them.
    /// </summary>
    public static class SignalListeners
    {
        public static void RemoveAll(object target)
        {
            var signalFields = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetName().Name.StartsWith("NortaTec") || a.GetName().Name == "Assets")
                .SelectMany(a => a.GetTypes())
                .Where(t => t.IsAbstract && t.IsSealed && t.Name.EndsWith("Signals"))
                .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static));
            var methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => !m.IsGenericMethodDefinition);
            foreach (var field in signalFields)
            {
                var signal = field.GetValue(null);
                var remove = signal?.GetType().GetMethod("RemoveListener");
                if (remove == null)
                {
                    continue;
                }
                var listenerType = remove.GetParameters()[0].ParameterType;
                foreach (var method in methods)
                {
                    var listener = Delegate.CreateDelegate(listenerType, target, method, false);
                    if (listener != null)
                    {
                        remove.Invoke(signal, new object[] { listener });
                    }
                }
            }
        }
    }
}
