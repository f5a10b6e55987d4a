/*
 * Creates a provisioning service COM object through a "new:" moniker and calls its Invoke_2 method
 * late-bound with a CheckIfAlive request. It prints the returned string, or the error message if
 * the call fails. The object is released on either path.
 */
using System;
using System.Runtime.InteropServices;

namespace ProvEngineStatus
{
    internal class QueryStatusOfProvEngine
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string monikerName = "new:Minonex.ProvEngine.WWP.MinonexProvEngineService";
            // This bind happens before the try block, so a binding failure is not reported by the
            // catch below.
            object instance = (object) Marshal.BindToMoniker(monikerName);
            try
            {
                Type type = instance.GetType();
                // The six positional arguments are three empty strings, a new Guid on each run,
                // the operation name, and an empty parameter array.
                object[] args1 = new object[6] { (object) "", (object) "", (object) "", (object) Guid.NewGuid(), (object) "CheckIfAlive", (object) new object[0] };
                string retVal = (string) type.InvokeMember("Invoke_2", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod, null, instance, args1);
                Console.WriteLine("CheckIfAlive returned: {0}", retVal);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Failed to check status of provision engine: {0}", ex.Message);
            }
            finally
            {
                // Drops the wrapper's COM reference now rather than waiting for garbage
                // collection.
                Marshal.ReleaseComObject(instance);
            }
        }
    }
}
