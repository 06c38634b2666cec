/*
 * Stores objects as XML files in the app's local folder: Save serializes an object under a file
 * name, Load reads it back as the same type, and Delete removes the file. Every method swallows
 * exceptions, so failures pass silently.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Threading.Tasks;
using Windows.Storage;

namespace SyriNor.Business
{
    /// <summary>
    /// user extenstion method to provide Save ability for an object 
    /// </summary>
    internal static class LocalPersistentHelper
    {

        public static async Task Save<T>(this T obj, string fileName)
        {

            try
            {
                StorageFolder storageFolder = ApplicationData.Current.LocalFolder;

                // ReplaceExisting overwrites an earlier file of the same name, so each save
                // replaces the previous content.
                StorageFile file = await storageFolder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);

                using (var fsStream = await file.OpenAsync(FileAccessMode.ReadWrite))
                {
                    // The serializer uses the static type T rather than obj's runtime type, so
                    // Load must be called with that same T.
                    System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(T));
                    x.Serialize(fsStream.AsStream(), obj);
                }
            }
            catch (Exception ex)
            {

            }

        }


        /// <summary>
        /// Load an object from a file in the local folder
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName"></param>
        /// <returns></returns>

        public static async Task<T> Load<T>(string fileName)
        {
            try
            {
                StorageFolder storageFolder = ApplicationData.Current.LocalFolder;

                var file = await storageFolder.GetFileAsync(fileName);

                using (var openFile = await file.OpenReadAsync())
                {
                    var x = new System.Xml.Serialization.XmlSerializer(typeof(T));
                    return (T)x.Deserialize(openFile.AsStream());
                }
            }
            catch (Exception ex)
            {
            }

            // Reached when the file is missing or unreadable: null for reference types, zero
            // values for value types.
            return default(T);

        }
        /// <summary>
        /// Being async void, callers cannot await it, so an immediate Load may still find the file.
        /// </summary>
        public static async void Delete(string fileName)
        {
            try
            {
                StorageFolder storageFolder = ApplicationData.Current.LocalFolder;


                StorageFile file = await storageFolder.GetFileAsync(fileName);

                await file.DeleteAsync();
            }
            catch (Exception ex)
            {

            }

        }

    }
}
