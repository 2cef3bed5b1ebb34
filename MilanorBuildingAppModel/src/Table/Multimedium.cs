using Milanor.Building.Common.Model;
using Milanor.Common.Enums;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    /// <summary>
    /// A stored media file with file-store references for the original, edited and video snapshot
    /// versions.
    /// </summary>
    public class Multimedium : AClientServerEntity, IMultimedium
    {
        /// <summary>
        /// Null means no file-store entry yet; HasFile and HasEditedFile are stored separately from
        /// these ids.
        /// </summary>
        public int? FileStoreId { get; set; }

        public string FileStoreReference { get; set; }

        public MultimediumType Type { get; set; }

        /// <summary>
        /// Not nullable; an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime DateTaken { get; set; }

        public string Comment { get; set; }

        public int? FileSize { get; set; }

        public int? Width { get; set; }

        public int? Height { get; set; }

        public bool WithAnnotation { get; set; }

        public int? EditedFileStoreId { get; set; }

        public string EditedFileStoreReference { get; set; }

        public int? VideoSnapshotFileStoreId { get; set; }

        public string VideoSnapshotFileStoreReference { get; set; }

        public bool HasFile { get; set; }

        public bool HasEditedFile { get; set; }

        /// <summary>
        /// The local paths and Filename are not stored; they must be set after each load, or the
        /// URL methods return null.
        /// </summary>
        [Ignore]
        public string LocalFilePath { get; set; }

        [Ignore]
        public string VideoSnapshotLocalFilePath { get; set; }

        [Ignore]
        public string Filename { get; set; }

        /// <summary>
        /// Generates a string for use as a source in an html img element
        /// </summary>
        /// <returns></returns>
        public string GetUrl()
        {
            // Returns the local path itself, unchanged.
            return LocalFilePath;
        }

        /// <summary>
        /// Generates a string for use as a source in an html img element
        /// </summary>
        /// <returns></returns>
        public string GetVideoSnapshotUrl()
        {
            return VideoSnapshotLocalFilePath;
        }
    }
}
