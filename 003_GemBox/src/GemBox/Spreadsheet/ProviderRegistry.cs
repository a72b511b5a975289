namespace GemBox.Spreadsheet;

using System;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Xml;
using GemBox.Spreadsheet.ConditionalFormatting;


internal sealed class ProviderRegistry
{
    private ProviderRegistry() {}

    private static Hashtable loggers = new Hashtable();
    private static LoggerBase defaultLogger = new NullLogger();
    private static string loggerTypeName = null;

    
    public static LoggerBase Resolve(Type type)
    {
        return Resolve(type.Name);
    }

    
    /// <summary>
    /// While the configured type name is the default logger's type name, every name resolves to the
    /// shared default logger and nothing is cached.
    /// </summary>
    public static LoggerBase Resolve(string name)
    {
        LoggerBase result = null;

        if (loggerTypeName == null && loggerTypeName == null)
        {
            loggerTypeName = defaultLogger.GetType().Name;
        }
        
        if (loggerTypeName.Equals(defaultLogger.GetType().Name))
        {
            return defaultLogger;
        }

        if (loggers.ContainsKey(name))
        {
            result = (LoggerBase) loggers[name];
        }
        else
        {
            // If creation or WriteText fails, the default logger is used instead, and that
            // fallback is cached under the name. The failure is not retried on later calls.
            try
            {
                result = Activator.CreateInstance(Type.GetType(loggerTypeName)) as LoggerBase;
                result.WriteText(name);
            }
            catch (Exception)
            {
                // Fall back to the default logger.
                result = defaultLogger;
            }
            
            loggers[name] = result;
        }
        
        return result;
    }
}
