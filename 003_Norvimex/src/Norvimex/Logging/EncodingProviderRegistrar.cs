using System;
using System.Linq;
using System.Text;

namespace Norvimex.Logging
{
    /**
    <summary>
    Miscellaneous Generic methods.
    </summary>
    */
    internal class EncodingProviderRegistrar
    {
        /**
        <summary>
        Enables the parsing of content written with character sets that are not covered by default,
        by registering the code pages encoding provider when it is available. Returns early
        whenever a required piece is missing.
        </summary>
        */
        internal static void RegisterCodePages()
        {
            try
            {
                // The provider registration method is looked up by reflection so this compiles and
                // runs whether or not the framework exposes it; a single-parameter overload is
                // required.
                System.Reflection.MethodInfo regProv = typeof(Encoding).GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).FirstOrDefault(m => m.Name == "RegisterProvider" && m.GetParameters().Length == 1);
                if (regProv == null)
                {
                    return;
                }

                // The type name is assembly-qualified; when the assembly cannot be loaded, GetType
                // returns null instead of throwing.
                Type t = Type.GetType("System.Text.CodePagesEncodingProvider, System.Text.Encoding.CodePages");
                if (t == null)
                {
                    return;
                }

                object provider = t.GetProperty("Instance", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)?.GetValue(null);
                if (provider == null)
                {
                    return;
                }

                // Registration is attempted only once all three pieces are found; any failure
                // falls through to the empty catch.
                regProv.Invoke(null, new object[] { provider });
            }
            catch
            {
                // Do nothing, just keep parsing with the encodings we know how to process.
            }
        }
    }
}
