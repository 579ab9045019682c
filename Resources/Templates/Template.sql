-- The empty termbase: the tables of TELTATRO.LingoTermbaseKit.DatabaseModel and their pick lists.
-- Template.litdb is made from this file with: sqlite3 Template.litdb < Template.sql
-- Names compare without case, as in SQL Server Compact. PartOfSpeech and TermType ids are the
-- values of TermbasePartOfSpeech and TermbaseTermType; codes are TBX-Basic's picklist values.
PRAGMA page_size = 1024;

CREATE TABLE [Language] (id INTEGER PRIMARY KEY AUTOINCREMENT, Code NVARCHAR(20) COLLATE NOCASE NOT NULL UNIQUE);
CREATE TABLE [User] (id INTEGER PRIMARY KEY AUTOINCREMENT, Name NVARCHAR(100) COLLATE NOCASE NOT NULL);
CREATE TABLE [Customer] (id INTEGER PRIMARY KEY AUTOINCREMENT, Name NVARCHAR(100) COLLATE NOCASE NOT NULL UNIQUE);
CREATE TABLE [Project] (id INTEGER PRIMARY KEY AUTOINCREMENT, Name NVARCHAR(100) COLLATE NOCASE NOT NULL UNIQUE);
CREATE TABLE [PartOfSpeech] (id INTEGER PRIMARY KEY, Code NVARCHAR(50) COLLATE NOCASE NOT NULL UNIQUE, Name NVARCHAR(100) NOT NULL);
CREATE TABLE [TermType] (id INTEGER PRIMARY KEY, Code NVARCHAR(50) COLLATE NOCASE NOT NULL UNIQUE, Name NVARCHAR(100) NOT NULL);
CREATE TABLE [Gender] (id INTEGER PRIMARY KEY, Code NVARCHAR(50) COLLATE NOCASE NOT NULL UNIQUE, Name NVARCHAR(100) NOT NULL);
CREATE TABLE [Location] (id INTEGER PRIMARY KEY, Code NVARCHAR(50) COLLATE NOCASE NOT NULL UNIQUE, Name NVARCHAR(100) NOT NULL);
CREATE TABLE [Usage] (id INTEGER PRIMARY KEY, Code NVARCHAR(50) COLLATE NOCASE NOT NULL UNIQUE, Name NVARCHAR(100) NOT NULL);

CREATE TABLE [Concept] (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    CreationDate DATETIME NOT NULL,
    ModificationDate DATETIME NULL,
    created_by_id INTEGER NULL REFERENCES [User] (id),
    cross_reference_id INTEGER NULL REFERENCES [Concept] (id));

CREATE TABLE [Definition] (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    concept_id INTEGER NOT NULL REFERENCES [Concept] (id),
    language_id INTEGER NOT NULL REFERENCES [Language] (id),
    [Text] NTEXT NOT NULL);

CREATE TABLE [Term] (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    language_id INTEGER NOT NULL REFERENCES [Language] (id),
    [Phrase] NVARCHAR(100) COLLATE NOCASE NOT NULL,
    Context NTEXT NULL,
    Source NVARCHAR(255) NULL,
    Geography NVARCHAR(255) NULL,
    CreationDate DATETIME NOT NULL,
    part_of_speech_id INTEGER NULL REFERENCES [PartOfSpeech] (id),
    term_type_id INTEGER NULL REFERENCES [TermType] (id),
    gender_id INTEGER NULL REFERENCES [Gender] (id),
    location_id INTEGER NULL REFERENCES [Location] (id),
    usage_id INTEGER NULL REFERENCES [Usage] (id),
    customer_id INTEGER NULL REFERENCES [Customer] (id),
    project_id INTEGER NULL REFERENCES [Project] (id),
    created_by_id INTEGER NULL REFERENCES [User] (id),
    cross_reference_id INTEGER NULL REFERENCES [Term] (id));
CREATE INDEX Term_Phrase ON [Term] (language_id, [Phrase]);

CREATE TABLE [ConceptTerm] (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    concept_id INTEGER NOT NULL REFERENCES [Concept] (id),
    term_id INTEGER NOT NULL REFERENCES [Term] (id));
CREATE INDEX ConceptTerm_Concept ON [ConceptTerm] (concept_id);
CREATE INDEX ConceptTerm_Term ON [ConceptTerm] (term_id);

INSERT INTO [PartOfSpeech] (id, Code, Name) VALUES
    (1, 'noun', 'Noun'), (2, 'verb', 'Verb'), (3, 'adjective', 'Adjective'), (4, 'adverb', 'Adverb'),
    (5, 'properNoun', 'Proper Noun'), (6, 'other', 'Other');

INSERT INTO [TermType] (id, Code, Name) VALUES
    (1, 'fullForm', 'Full Form'), (2, 'acronym', 'Acronym'), (3, 'abbreviation', 'Abbreviation'),
    (4, 'shortForm', 'Short Form'), (5, 'variant', 'Variant'), (6, 'phrase', 'Phrase');

INSERT INTO [Gender] (id, Code, Name) VALUES
    (1, 'masculine', 'Masculine'), (2, 'feminine', 'Feminine'), (3, 'neuter', 'Neuter'), (4, 'other', 'Other');

INSERT INTO [Usage] (id, Code, Name) VALUES
    (1, 'preferredTerm-admn-sts', 'Preferred'), (2, 'admittedTerm-admn-sts', 'Admitted'),
    (3, 'deprecatedTerm-admn-sts', 'Deprecated'), (4, 'supersededTerm-admn-sts', 'Superseded');

INSERT INTO [Location] (id, Code, Name) VALUES
    (1, 'checkBox', 'Check Box'), (2, 'comboBox', 'Combo Box'), (3, 'comboBoxElement', 'Combo Box Element'),
    (4, 'dialogBox', 'Dialog Box'), (5, 'groupBox', 'Group Box'), (6, 'informativeMessage', 'Informative Message'),
    (7, 'interactiveMessage', 'Interactive Message'), (8, 'menuItem', 'Menu Item'), (9, 'progressBar', 'Progress Bar'),
    (10, 'pushButton', 'Push Button'), (11, 'radioButton', 'Radio Button'), (12, 'slider', 'Slider'),
    (13, 'spinBox', 'Spin Box'), (14, 'tab', 'Tab'), (15, 'tableText', 'Table Text'), (16, 'textBox', 'Text Box'),
    (17, 'toolTip', 'Tool Tip'), (18, 'user-definedType', 'User-Defined Type');
