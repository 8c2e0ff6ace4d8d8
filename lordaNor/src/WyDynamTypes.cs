using lordaNor.Forms.Editor.Editors;
using lordaNor.Properties;
using lordaNor.Resources;

namespace lordaNor
{
    /// <summary>
    /// Defines different DYP file versions for compatibility purposes.
    /// </summary>
    public enum DynamProjectFileVersion
    {
        V1_0_X = 1, // added in WyDYNAM V1.2.0 to be able to migrate from older project files
        V1_1_0 = 2, // newer version since limit sensors; increased indexer values
        V1_1_1 = 3, // some methods changed regarding the number of assigned indexers
        V1_2_0 = 4, // changed setting of velocity and acceleration during loggings
        V1_3_0 = 5, // time with miliseconds (now datetime)
        V1_5_0 = 6, // changed CSV export output
        V1_6_5 = 7, // changed angle formating to custom angle format
        V2_0_0 = 8, // reworked

        // other names of the versions above, used by older parts of the code
        Version5 = V1_3_0,
        V006 = V1_5_0,
        V7 = V1_6_5,
        V008 = V2_0_0,
        V1_0_X_MinorChanges = V1_1_0,
        V1_2_X = V1_1_0,
        V1_3_X = V1_1_1,
        V1_4_X = V1_2_0,
        V2_1_0 = V1_1_1,
        V2_1_1 = V1_2_0,
        V2_1_X = V1_3_0,
        V2_2_0 = V1_3_0,
        V2_2_X = V1_5_0,
        V2_3_0 = V1_5_0,
        V2_3_X = V1_6_5,
        V2_4_X = V2_0_0,
    }

    /// <summary>
    /// Defines WyDYNAM represented program states.
    /// </summary>
    public enum WyProgramState
    {
        Terminated,
        Running,
        Stopped
    }

    /// <summary>
    /// Defines the kind of value an input element delivers.
    /// </summary>
    public enum WyValueType
    {
        Angle,
        Temperature
    }
}
