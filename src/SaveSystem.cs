/*
 * Stores one configuration object in a single file under Application.persistentDataPath using
 * BinaryFormatter. SaveConfig overwrites any existing file. LoadConfig returns null when the file
 * is missing, and otherwise reads it through a binder that admits only two types.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class SaveSystem
{
    /// <summary>
    /// Built once when the class initializes.
    /// </summary>
    private static string _path = Application.persistentDataPath + "/config.uration";
    public static void SaveConfig(AlvimexConfiguration Config)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        using FileStream Stream = new FileStream(_path, FileMode.Create);

        formatter.Serialize(Stream, Config);

        Stream.Close();
    }

    public static AlvimexConfiguration LoadConfig()
    {
        if (File.Exists(_path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new ConfigurationBinder();
            using FileStream stream = new FileStream(_path, FileMode.Open);

            // The as cast returns null instead of throwing when the root object is not a
            // configuration.
            AlvimexConfiguration Data = formatter.Deserialize(stream) as AlvimexConfiguration;

            stream.Close();

            return Data;
        }
        else
        {
            System.Console.WriteLine("Save file not found in '{0}'.", _path);
            return null;
        }
    }

    /// <summary>
    /// Restricts deserialization to AlvimexConfiguration and the type of its IALevel field; any
    /// other type name in the file throws.
    /// </summary>
    private sealed class ConfigurationBinder : SerializationBinder
    {
        /// <summary>
        /// Matches on the full type name only; the assembly name is ignored.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(AlvimexConfiguration).FullName)
                return typeof(AlvimexConfiguration);
            if (typeName == typeof(Scripts.Alvimex.IALevelEnum).FullName)
                return typeof(Scripts.Alvimex.IALevelEnum);

            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
}
