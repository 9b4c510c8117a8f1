// Stand-in for the Qarth framework's saved data: dirty flags, a recorder shared by the parts of
// the data, and DataClassHandler, which loads <T>.json from the data folder and saves it.
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Qarth
{
    /// <summary>Set when any handler that records to it changes, cleared when the data is saved.</summary>
    public class DataDirtyRecorder
    {
        public bool isDirty { get; internal set; }
    }

    public class DataDirtyHandler
    {
        private DataDirtyRecorder m_Recorder;

        public void SetDirtyRecorder(DataDirtyRecorder recorder) => m_Recorder = recorder;

        public void SetDataDirty()
        {
            if (m_Recorder != null) m_Recorder.isDirty = true;
        }

        public void ResetDataDirty()
        {
            if (m_Recorder != null) m_Recorder.isDirty = false;
        }
    }

    public abstract class IDataClass : DataDirtyHandler
    {
        public virtual void InitWithEmptyData() { }

        public virtual void OnDataLoadFinish() { }
    }

    /// <summary>Loaded from persistentDataPath/T.json (public fields), else made with InitWithEmptyData.</summary>
    public static class DataClassHandler<T> where T : IDataClass, new()
    {
        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };
        private static T s_Data;

        static DataClassHandler()
        {
            Engine.onReset += () => s_Data = null;
        }

        private static string path => Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json");

        public static T data
        {
            get
            {
                if (s_Data != null) return s_Data;
                if (File.Exists(path))
                {
                    s_Data = JsonSerializer.Deserialize<T>(File.ReadAllText(path), s_Options);
                    s_Data.OnDataLoadFinish();
                }
                else
                {
                    s_Data = new T();
                    s_Data.InitWithEmptyData();
                }
                return s_Data;
            }
        }

        public static void Save()
        {
            if (s_Data == null) return;
            File.WriteAllText(path, JsonSerializer.Serialize(s_Data, s_Options));
            s_Data.ResetDataDirty();
        }
    }
}
