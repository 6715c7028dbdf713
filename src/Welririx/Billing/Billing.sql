-- Billing schema of the payment import module (SQLite). Key 1 is never a real record: keys start at 2.
CREATE TABLE PaymentImportSetup (
   PaymentImportSetupKey INTEGER PRIMARY KEY AUTOINCREMENT,
   TemplateID TEXT NOT NULL,
   ImportPath TEXT NOT NULL,
   IsDefault BOOLEAN NOT NULL);

CREATE TABLE PaymentBatch (
   BatchKey INTEGER PRIMARY KEY AUTOINCREMENT,
   Number TEXT,
   SourceCode TEXT NOT NULL,
   PostStatus INTEGER NOT NULL,
   PostedDateTime DATETIME,
   BatchCount INTEGER NOT NULL,
   BatchAmount DECIMAL NOT NULL,
   BatchStatus TEXT NOT NULL);

CREATE TABLE Payment (
   PaymentKey INTEGER PRIMARY KEY AUTOINCREMENT,
   BatchKey INTEGER NOT NULL REFERENCES PaymentBatch (BatchKey),
   AccountNumber TEXT NOT NULL,
   Amount DECIMAL NOT NULL,
   PaymentDate DATETIME NOT NULL);

CREATE TABLE PaymentImportRun (
   PaymentImportRunKey INTEGER PRIMARY KEY AUTOINCREMENT,
   TemplateID TEXT NOT NULL,
   FileName TEXT NOT NULL,
   ArchivedFileName TEXT NOT NULL,
   ScheduleKey INTEGER NOT NULL,
   Status INTEGER NOT NULL,
   EmployeeID TEXT NOT NULL,
   InitiatedDateTime DATETIME NOT NULL,
   BatchExceptionCount INTEGER NOT NULL,
   ExceptionMessage TEXT);

CREATE TABLE PaymentImportRunDetails (
   PaymentImportRunDetailsKey INTEGER PRIMARY KEY AUTOINCREMENT,
   PaymentImportRunKey INTEGER NOT NULL REFERENCES PaymentImportRun (PaymentImportRunKey),
   BatchKey INTEGER NOT NULL REFERENCES PaymentBatch (BatchKey),
   PaymentExceptionCount INTEGER NOT NULL,
   ExceptionMessage TEXT);

INSERT INTO sqlite_sequence (name, seq) VALUES
   ('PaymentImportSetup', 1), ('PaymentBatch', 1), ('Payment', 1), ('PaymentImportRun', 1), ('PaymentImportRunDetails', 1);
