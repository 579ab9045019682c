-- The tables of a Lingo translation memory database (T-SQL). DatabaseInstaller runs this batch by
-- batch in a new database, then fills Languages and writes the schema version into Admin.
CREATE TABLE [Admin] (
    [SchemaVersion] INT NOT NULL
)
GO
CREATE TABLE [Languages] (
    [Id] INT IDENTITY(1,1) PRIMARY KEY,
    [Code] NVARCHAR(50) NOT NULL UNIQUE,
    [EnglishName] NVARCHAR(200) NOT NULL,
    [NativeName] NVARCHAR(200) NOT NULL
)
GO
-- One segment pair: each side in its TMX form (the inner XML of a TMX seg element) and as plain
-- text, the form look-ups compare; SourceLength is the length of SourceText.
CREATE TABLE [TranslationUnits] (
    [Id] INT IDENTITY(1,1) PRIMARY KEY,
    [SourceLanguage] NVARCHAR(50) NOT NULL,
    [TargetLanguage] NVARCHAR(50) NOT NULL,
    [SourceSegment] NVARCHAR(MAX) NOT NULL,
    [SourceText] NVARCHAR(MAX) NOT NULL,
    [SourceLength] INT NOT NULL,
    [TargetSegment] NVARCHAR(MAX) NOT NULL,
    [TargetText] NVARCHAR(MAX) NOT NULL
)
GO
CREATE INDEX [IX_TranslationUnits_Lookup] ON [TranslationUnits] ([SourceLanguage], [TargetLanguage], [SourceLength])
GO
