namespace Caltafen.uReset.Mobile.Reset {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public class TypeLogger {
        /// <summary>
        /// Static, so the dictionary is shared by all instances; creating a second TypeLogger
        /// registers the same key again and replaces the earlier logger.
        /// </summary>
        private static readonly Dictionary<Type, ITypeLogger> TypeLoggers = new Dictionary<Type, ITypeLogger>();

        public TypeLogger() {
            RegisterTypeLogger(new CollectionLogger(this));
        }

        public string GetTypeLog(object parameter, int logLevel) {
            if (parameter != null) {
                return this.GetTypeLog(parameter, logLevel, parameter.GetType());
            }

            return "[NULL]";
        }

        /// <summary>
        /// Walks up the base types and uses the first one that declares a public parameterless
        /// ToString or has a registered logger. Any exception, including running out of base
        /// types, yields "[UNKNOWN]".
        /// </summary>
        private string GetTypeLog(object parameter, int logLevel, Type typeToTry) {
            try {
                if (typeToTry.GetMethod("ToString", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null) {
                    return parameter.ToString();
                }

                if (TypeLoggers.ContainsKey(typeToTry)) {
                    return TypeLoggers[typeToTry].ToString(parameter, logLevel);
                }

                // The first matching registered interface wins, and the loop returns on its first
                // iteration.
                foreach (var type in typeToTry.GetInterfaces().Where(i => TypeLoggers.ContainsKey(i))) {
                    return TypeLoggers[type].ToString(parameter, logLevel);
                }

                return this.GetTypeLog(parameter, logLevel, typeToTry.BaseType);
            }
            catch (Exception) {
                return "[UNKNOWN]";
            }
        }

        private static void RegisterTypeLogger<T>(ITypeLogger<T> typeLogger) {
            TypeLoggers[typeof(T)] = (ITypeLogger)typeLogger;
        }
    }
}
