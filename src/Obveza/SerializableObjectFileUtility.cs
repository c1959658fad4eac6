/*
 * Reads, writes and deletes one file at a fixed path, optionally AES-encrypted through an
 * Encrypter built from the given password. Objects go through Unity's JsonUtility as indented
 * JSON, and the string Load and Save are the raw layer the typed overloads build on.
 */
using System.IO;
using UnityEngine;

namespace Obveza
{
    public class SerializableObjectFileUtility
    {
        public bool useEncryption { get { return m_useEncryption; } }

        private bool m_useEncryption;
        private string m_path;

        private Encrypter encrypter;

        public SerializableObjectFileUtility(string path, bool useEncryption = false, string password = Encrypter.genericPassword)
        {
            m_useEncryption = useEncryption;
            encrypter = new Encrypter(password);

            m_path = path;
        }

        public string Load()
        {
            if (!File.Exists(m_path))
                return null;

            if (!useEncryption)
            {
                var reader = new StreamReader(m_path);
                string json = reader.ReadToEnd();
                reader.Close();
                return json;
            }
            else
            {
                byte[] bytes = File.ReadAllBytes(m_path);
                return encrypter.Decrypt(bytes);
            }
        }

        /// <summary>
        /// Any exception while loading or parsing yields default(T) instead of propagating.
        /// </summary>
        public T Load<T>()
        {
            try
            {
                return JsonUtility.FromJson<T>(Load());
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Serializes the object to indented JSON; a string argument resolves to Save(string)
        /// instead and is written as is.
        /// </summary>
        public void Save(object objectContent)
        {
            var content = JsonUtility.ToJson(objectContent, true);
            Save(content);
        }

        /// <summary>
        /// Both branches overwrite any existing file at the path.
        /// </summary>
        public void Save(string content)
        {
            if (!useEncryption)
            {
                var writer = new StreamWriter(m_path);
                writer.Write(content);
                writer.Flush();
                writer.Close();
            }
            else
            {
                byte[] bytes = encrypter.Encrypt(content);
                File.WriteAllBytes(m_path, bytes);
            }
        }

        public void Delete()
        {
            if (File.Exists(m_path))
                File.Delete(m_path);
        }
    }
}
