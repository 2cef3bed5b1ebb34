/*
 * Stored media item with file-store ids and references for the original, an edited version and a
 * video snapshot. It also holds a type, the date taken, a comment, size, dimensions and an
 * annotation flag. GetUrl and GetVideoSnapshotUrl turn these into addresses in implementing types.
 */
using System;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IMultimedium : IClientServerEntity
  {
    int? FileStoreId { get; set; }
    string FileStoreReference { get; set; }
    MultimediumType Type { get; set; }
    DateTime DateTaken { get; set; }
    string Comment { get; set; }
    int? FileSize { get; set; }
    int? Width { get; set; }
    int? Height { get; set; }
    bool WithAnnotation { get; set; }

    int? EditedFileStoreId { get; set; }
    string EditedFileStoreReference { get; set; }

    int? VideoSnapshotFileStoreId { get; set; }
    string VideoSnapshotFileStoreReference { get; set; }

    string GetUrl();
    string GetVideoSnapshotUrl();
  }
}
