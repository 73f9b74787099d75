namespace oblaria
{
    public enum ENUM_SPEED_MODES { FAST, BESTQUALITYANDSLOW }

    /// <summary>
    /// How an imported photo becomes a square tile: C1rop cuts the centred square, fullresolution
    /// keeps the whole picture on a square of the background colour. Stored as intTypeOfImport.
    /// </summary>
    public enum ENUM_EXPORTMODES { C1rop = 0, fullresolution = 1 }

    public enum ENUM_ZOOM_MODES { Fit }

    /// <summary>
    /// Orientation of a cell picture: a quarter turn switches Vertical and Horizontal.
    /// </summary>
    public enum ENUM_ORIENTATION { Vertical = 0, Horizontal = 1 }

    public enum FolderNodeTypes { FOLDERNODE = 0 }

    public enum ENUM_PROGRAM_MODES { VIEW = 0 }

    public enum ENUM_CXIMAGE_FORMATS { CXIMAGE_FORMAT_UNKNOWN = 0 }

    /// <summary>
    /// The GetSystemMetrics indexes the program asks for.
    /// </summary>
    public enum DeviceMode { SM_CXVSCROLL = 2, SM_TABLETPC = 86 }
}
