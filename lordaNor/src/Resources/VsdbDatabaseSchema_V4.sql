-- Schema of a .vsdb measurement database, format version 4 (PRAGMA user_version = 4).
-- Times are stored as DateTime ticks (UTC), measurement modes as 'Constant' or 'Continuous',
-- value types as 'Angle' or 'Temperature'.
PRAGMA foreign_keys = ON;

CREATE TABLE [tMeasurementConfiguration] (
    [id] INTEGER PRIMARY KEY,
    [cMeasurementMode] TEXT NOT NULL,
    [cStartTime] INTEGER,
    [cNameOfOperator] TEXT,
    [cNameOfObject] TEXT,
    [cComment] TEXT
);

CREATE TABLE [tInputElements] (
    [id] INTEGER PRIMARY KEY,
    [cMeasurementId] INTEGER NOT NULL REFERENCES [tMeasurementConfiguration] ([id]),
    [cDynamId] INTEGER,
    [cName] TEXT,
    [cValueType] TEXT DEFAULT 'Angle'
);

CREATE TABLE [tValueNames] (
    [id] INTEGER PRIMARY KEY,
    [cMeasurementId] INTEGER NOT NULL REFERENCES [tMeasurementConfiguration] ([id]),
    [cName] TEXT
);

CREATE TABLE [tContinuousValues] (
    [cInputElementId] INTEGER NOT NULL REFERENCES [tInputElements] ([id]),
    [cStartTime] INTEGER,
    [cStopTime] INTEGER,
    [cValue] DOUBLE
);

CREATE TABLE [tConstantValues] (
    [cInputElementId] INTEGER NOT NULL REFERENCES [tInputElements] ([id]),
    [cValueNameId] INTEGER NOT NULL REFERENCES [tValueNames] ([id]),
    [cValue] DOUBLE
);
