using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;

namespace MediaTagModel
{
    /// <summary>
    /// Represents MediaItemRepository entity.
    /// </summary>
    [Serializable]
    public class MediaItemRepository : ISerializable
    {
        /// <summary>
        /// Media source folder serializer attribute key.
        /// </summary>
        private const string MediaSourceFolderKey = "mediaSourceFolder";

        /// <summary>
        /// Media tags serializer attribute key.
        /// </summary>
        private const string MediaTagsKey = "mediaTags";

        /// <summary>
        /// File extensions serializer attribute key.
        /// </summary>
        private const string FilesExtensionsKey = "filesExtensions";

        /// <summary>
        /// Media source folder path.
        /// </summary>
        private string mediaSourceFolder;

        /// <summary>
        /// Media tags collection.
        /// </summary>
        private ObservableCollection<MediaTag> mediaTags;

        /// <summary>
        /// File extensions collection.
        /// </summary>
        private Dictionary<string, string> filesExtensions;

        #region Properties
        /// <summary>
        /// Media tags collection.
        /// </summary>
        public ObservableCollection<MediaTag> MediaTags { get { return mediaTags; } set {mediaTags = value; } }

        #endregion

        /// <summary>
        /// Basic Constructor
        /// </summary>
        public MediaItemRepository()
        {
            // The collection exists from construction, so AddTag works on a new repository before
            // anything is loaded.
            this.mediaTags = new ObservableCollection<MediaTag>();
            // Starts empty so that serializing a new repository writes an empty dictionary rather
            // than null.
            this.filesExtensions = new Dictionary<string, string>();
        }



        /// <summary>
        /// Implements <see cref="ISerializable"/> interface
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The folder is stored as is and may be null if it was never set.
            info.AddValue(MediaSourceFolderKey, this.mediaSourceFolder);
            // The tags go in as one ObservableCollection, so every MediaTag in it must itself be
            // serializable.
            info.AddValue(MediaTagsKey, this.mediaTags);
            info.AddValue(FilesExtensionsKey, this.filesExtensions);
        }

        /// <summary>
        /// Implements deserialization of <see cref="ISerializable"/> interface.
        /// Special constructor for use during deserialization.
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="ctxt">Streaming context</param>
        public MediaItemRepository(SerializationInfo info, StreamingContext ctxt)
            : this()
        {
            // Calls this() first, so the fields are initialised before being replaced. GetValue
            // throws if a key is missing from the stream.
            this.mediaSourceFolder = (string)info.GetValue(MediaSourceFolderKey, typeof(string));
            // Replaces the collection built by this(), so any handlers attached to the earlier
            // instance do not see the loaded tags.
            this.mediaTags = (ObservableCollection<MediaTag>)info.GetValue(MediaTagsKey, typeof(ObservableCollection<MediaTag>));
            this.filesExtensions = (Dictionary<string, string>)info.GetValue(FilesExtensionsKey, typeof(Dictionary<string, string>));
        }

        /// <summary>
        /// Adds media tag.
        /// </summary>
        /// <param name="mediaTag">MediaTag instance.</param>
        public void AddTag(MediaTag mediaTag)
        {
            // The public entry point delegates to AddTagInternal, so any rule added to that method
            // applies to every caller.
            this.AddTagInternal(mediaTag);
        }

        /// <summary>
        /// Adds media tag.
        /// </summary>
        private void AddTagInternal(MediaTag mediaTag)
        {

            // There is no null or duplicate check; the same tag may appear more than once.
            this.mediaTags.Add(mediaTag);

        }

    }
}
