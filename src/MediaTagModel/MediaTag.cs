using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Windows;
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace MediaTagModel
{
    /// <summary>
    /// Serializable three ways: as DependencyObject values for WPF binding, as XML attributes via
    /// IXmlSerializable, and through ISerializable for formatter-based saving.
    /// </summary>
    [Serializable]
    public class MediaTag : DependencyObject, IXmlSerializable, ISerializable
    {

        #region Constants

        /// <summary>
        ///  Tag id serializer attribute key.
        /// </summary>
        private const string TagIdKey = "tagId";

        /// <summary>
        ///  Media path serializer attribute key.
        /// </summary>
        private const string MediaPathKey = "mediaPath";

        /// <summary>
        ///  Start tag serializer attribute key.
        /// </summary>
        private const string StartTagKey = "startTag";

        /// <summary>
        ///  End tag serializer attribute key.
        /// </summary>
        private const string EndTagKey = "endTag";

        /// <summary>
        ///  Primary subject serializer attribute key.
        /// </summary>
        private const string PrimarySubjectKey = "primarySubject";

        /// <summary>
        ///  Secondary subject serializer attribute key.
        /// </summary>
        private const string SecondarySubjectKey = "secondarySubject";

        /// <summary>
        ///  Details serializer attribute key.
        /// </summary>
        private const string DetailsKey = "details";

        /// <summary>
        ///  Media creation date serializer attribute key.
        /// </summary>
        private const string MediaCreationDateKey = "mediaCreationDate";

        /// <summary>
        ///  Related tags serializer child elements key.
        /// </summary>
        private const string RelatedMediaTagsKey = "relatedMediaTags";

        #endregion

        #region Properties


        /// <summary>
        ///     Dependency property of type <see cref="string"/> to represent primary subject.
        /// </summary>
        public static readonly DependencyProperty PrimarySubjectProperty = DependencyProperty.Register("PrimarySubject",
                typeof(string), typeof(MediaTag), new UIPropertyMetadata(null));

        /// <summary>
        ///     Dependency property of type <see cref="string"/> to represent secondary subject.
        /// </summary>
        public static readonly DependencyProperty SecondarySubjectProperty = DependencyProperty.Register("SecondarySubject",
                typeof(string), typeof(MediaTag), new UIPropertyMetadata(null));

        /// <summary>
        ///     Dependency property of type <see cref="string"/> to represent details.
        /// </summary>
        public static readonly DependencyProperty DetailsProperty = DependencyProperty.Register("Details",
                typeof(string), typeof(MediaTag), new UIPropertyMetadata(null));

        /// <summary>
        ///     Dependency property of type <see cref="TimeSpan"/> to represent start tag.
        /// </summary>
        public static readonly DependencyProperty StartTagProperty = DependencyProperty.Register("StartTag",
                typeof(TimeSpan), typeof(MediaTag), new UIPropertyMetadata());

        /// <summary>
        ///     Dependency property of type <see cref="TimeSpan"/> to represent end tag.
        /// </summary>
        public static readonly DependencyProperty EndTagProperty = DependencyProperty.Register("EndTag",
                typeof(TimeSpan), typeof(MediaTag), new UIPropertyMetadata());

        /// <summary>
        ///     Dependency property of type <see cref="string"/> to represent media path.
        /// </summary>
        public static readonly DependencyProperty MediaPathProperty = DependencyProperty.Register("MediaPath",
                typeof(string), typeof(MediaTag), new UIPropertyMetadata());

        /// <summary>
        ///     Dependency property of type <see cref="ObservableCollection{T}"/> to represent related tags.
        /// </summary>
        public static readonly DependencyProperty RelatedMediaTagsProperty = DependencyProperty.Register("RelatedMediaTags",
                typeof(ObservableCollection<MediaTag>), typeof(MediaTag), new UIPropertyMetadata(null));

        /// <summary>
        ///     Dependency property of type <see cref="Guid"/> to represent Id.
        /// </summary>
        public static readonly DependencyProperty TagIdProperty = DependencyProperty.Register("TagId",
                typeof(Guid), typeof(MediaTag), new UIPropertyMetadata());

        /// <summary>
        ///     Dependency property of type <see cref="DateTime"/> to represent media creation date.
        /// </summary>
        public static readonly DependencyProperty MediaCreationDateProperty = DependencyProperty.Register("MediaCreationDate",
                typeof(DateTime?), typeof(MediaTag), new UIPropertyMetadata(null));

        public Guid TagId
        {
            get { return (Guid)GetValue(TagIdProperty); }
            set { SetValue(TagIdProperty, value); }
        }

        public string MediaPath
        {
            get { return (string)GetValue(MediaPathProperty); }
            set { SetValue(MediaPathProperty, value); }
        }

        public TimeSpan StartTag
        {
            get { return (TimeSpan)GetValue(StartTagProperty); }
            set { SetValue(StartTagProperty, value); }
        }

        public TimeSpan EndTag
        {
            get { return (TimeSpan)GetValue(EndTagProperty); }
            set { SetValue(EndTagProperty, value); }
        }

        public string PrimarySubject
        {
            get { return (string)GetValue(PrimarySubjectProperty); }
            set { SetValue(PrimarySubjectProperty, value); }
        }

        public string SecondarySubject
        {
            get { return (string)GetValue(SecondarySubjectProperty); }
            set { SetValue(SecondarySubjectProperty, value); }
        }

        public string Details
        {
            get { return (string)GetValue(DetailsProperty); }
            set { SetValue(DetailsProperty, value); }
        }

        public DateTime? MediaCreationDate
        {
            get { return (DateTime?)GetValue(MediaCreationDateProperty); }
            set { SetValue(MediaCreationDateProperty, value); }
        }

        /// <summary>
        /// A string view of StartTag for text-based storage. Unparsable input is ignored and keeps
        /// the current value.
        /// </summary>
        internal string StartTagSerialized
        {
            get { return this.StartTag.ToString(); }
            set { TimeSpan startTag; if (TimeSpan.TryParse(value, out startTag)) { this.StartTag = startTag; } }
        }

        /// <summary>
        /// A string view of EndTag that follows the same rule as StartTagSerialized: text that does
        /// not parse leaves EndTag as it is.
        /// </summary>
        internal string EndTagSerialized
        {
            get { return this.EndTag.ToString(); }
            set { TimeSpan endTag; if (TimeSpan.TryParse(value, out endTag)) { this.EndTag = endTag; } }
        }

        /// <summary>
        /// Dependency property to allow binding collection of child tags. 
        /// </summary>
        public ObservableCollection<MediaTag> RelatedMediaTags
        {
            // The collection is shared by reference, so changes to it raise collection
            // notifications without setting the property again.
            get { return (ObservableCollection<MediaTag>)GetValue(RelatedMediaTagsProperty); }
            set { SetValue(RelatedMediaTagsProperty, value); }
        }

        #endregion



        /// <summary>
        /// Initializes a new tag with an empty related tags collection and a new id.
        /// </summary>
        public MediaTag()
        {
            // Starts with an empty collection so callers can add related tags without a null
            // check.
            this.RelatedMediaTags = new ObservableCollection<MediaTag>();
            // Each new tag gets a unique id. ReadXml replaces it with the stored id when a tag is
            // loaded.
            this.TagId = Guid.NewGuid();
        }

        /// <summary>
        /// Implements deserialization of <see cref="ISerializable"/> interface.
        /// Special constructor for use during deserialization.
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        public MediaTag(SerializationInfo info, StreamingContext context)
            : this()
        {
            // Reads back every key that GetObjectData writes; the time points come as strings.
            this.TagId = (Guid)info.GetValue(TagIdKey, typeof(Guid));
            this.MediaPath = (string)info.GetValue(MediaPathKey, typeof(string));
            this.StartTagSerialized = (string)info.GetValue(StartTagKey, typeof(string));
            this.EndTagSerialized = (string)info.GetValue(EndTagKey, typeof(string));
            this.PrimarySubject = (string)info.GetValue(PrimarySubjectKey, typeof(string));
            this.SecondarySubject = (string)info.GetValue(SecondarySubjectKey, typeof(string));
            this.Details = (string)info.GetValue(DetailsKey, typeof(string));
            this.MediaCreationDate = (DateTime?)info.GetValue(MediaCreationDateKey, typeof(DateTime?));
            this.RelatedMediaTags = (ObservableCollection<MediaTag>)info.GetValue(RelatedMediaTagsKey, typeof(ObservableCollection<MediaTag>));
        }



        /// <summary>
        /// The ReadXml method is invoked by the deserializer when the type is deserialized.
        /// This method must be public with the following signature: 
        /// public void ReadXml(XmlReader reader)
        /// </summary>
        /// <param name="reader">Serialized XmlReader</param>
        public void ReadXml(XmlReader reader)
        {
            // Guid.Parse throws if the tagId attribute is absent or malformed, so the XML must
            // carry the id that WriteXml emits; the constructor's fresh id is overwritten here.
            this.TagId = Guid.Parse(reader.GetAttribute(TagIdKey));
            // GetAttribute returns null for a missing attribute, so absent string fields come back
            // as null rather than failing.
            this.MediaPath = reader.GetAttribute(MediaPathKey);
            TimeSpan ts;
            // A start point that does not parse leaves StartTag unchanged instead of throwing.
            // TimeSpan text round-trips in the form ToString writes, for example "00:01:30" for
            // ninety seconds.
            if (TimeSpan.TryParse(reader.GetAttribute(StartTagKey), out ts)) { this.StartTag = ts; }
            // The same variable is reused; it is assigned only when the parse succeeds, so an
            // earlier value never leaks into EndTag.
            if (TimeSpan.TryParse(reader.GetAttribute(EndTagKey), out ts)) { this.EndTag = ts; }
            this.PrimarySubject = reader.GetAttribute(PrimarySubjectKey);
            this.SecondarySubject = reader.GetAttribute(SecondarySubjectKey);
            this.Details = reader.GetAttribute(DetailsKey);
            DateTime mediaCreation;
            // An unparsable or missing date leaves MediaCreationDate as it was. The text is parsed
            // with the current culture, so the culture that wrote it should also read it.
            if (DateTime.TryParse(reader.GetAttribute(MediaCreationDateKey), out mediaCreation)) { this.MediaCreationDate = mediaCreation; }
            
            // Advances the reader past the current element so the caller's XmlSerializer can
            // continue with the next node. Child elements are not read here, so related tags are
            // not restored from XML.
            reader.Read();
        }
        /// <summary>        
        /// The GetSchema method is reserved and should not be used. When implementing the IXmlSerializable interface, you should return null 
        /// from this method, and instead, if specifying a custom schema is required, use the  XmlSchemaProviderAttribute to specify a 
        /// static  method that returns an XmlSchema. 
        /// </summary>
        /// <returns>Always null.</returns>
        public XmlSchema GetSchema() { return null; }

        /// <summary>
        /// The WriteXml method is the serialization method that is called by the Serializer. 
        /// The method must be public with the following method signature: public void WriteXml(XmlWriter writer). 
        /// Writes the tag values as attributes of the current element.
        /// </summary>
        /// <param name="writer">Serialized XmlWriter</param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Every value is written as an attribute of the element the serializer has already
            // opened, so WriteXml must not write a start or end element itself. The attribute
            // names must match the keys ReadXml looks up.
            writer.WriteAttributeString(TagIdKey, this.TagId.ToString());
            writer.WriteAttributeString(MediaPathKey, this.MediaPath);
            // The default TimeSpan format is the one TimeSpan.TryParse in ReadXml accepts.
            writer.WriteAttributeString(StartTagKey, this.StartTag.ToString());
            writer.WriteAttributeString(EndTagKey, this.EndTag.ToString());
            writer.WriteAttributeString(PrimarySubjectKey, this.PrimarySubject);
            writer.WriteAttributeString(SecondarySubjectKey, this.SecondarySubject);
            writer.WriteAttributeString(DetailsKey, this.Details);
            // Only scalar fields are written here; RelatedMediaTags goes only into GetObjectData
            // below.
            writer.WriteAttributeString(MediaCreationDateKey, this.MediaCreationDate.ToString());
        }

        /// <summary>
        /// Implements <see cref="ISerializable"/> interface
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The keys match the XML attribute names, so both formats share one naming scheme.
            info.AddValue(TagIdKey, this.TagId);
            info.AddValue(MediaPathKey, this.MediaPath);
            // Time points are stored as strings, not TimeSpan values, so a reader must parse them,
            // as StartTagSerialized does.
            info.AddValue(StartTagKey, this.StartTag.ToString());
            info.AddValue(EndTagKey, this.EndTag.ToString());
            info.AddValue(PrimarySubjectKey, this.PrimarySubject);
            info.AddValue(SecondarySubjectKey, this.SecondarySubject);
            info.AddValue(DetailsKey, this.Details);
            // The nullable date is stored as is, so a missing date stays null rather than becoming
            // text.
            info.AddValue(MediaCreationDateKey, this.MediaCreationDate);
            // The child collection is serialized by reference, so each related tag is serialized
            // through this same method in turn.
            info.AddValue(RelatedMediaTagsKey, this.RelatedMediaTags);
        }
    }
}
