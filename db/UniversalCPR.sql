-- UniversalCPR: the tables and columns that the suite's SQL names, typed as the code reads them,
-- and the rows the programs need to start.

CREATE TABLE Business_Center (
	BusinessName varchar(100) NULL,
	LogoImage image NULL,
	HCAILogin varchar(50) NULL,
	HCAIPassword varchar(50) NULL,
	HCAIID varchar(50) NULL,
	PNLine1 varchar(20) NULL,
	ReleaseDate varchar(20) NULL,
	EZ varchar(20) NULL,
	UZ varchar(100) NULL,
	LZ varchar(20) NULL,
	WebID varchar(50) NULL,
	CFirstName varchar(50) NULL,
	CLastName varchar(50) NULL,
	Address varchar(100) NULL,
	PNMobile varchar(20) NULL,
	City varchar(50) NULL,
	Province varchar(20) NULL,
	Fax varchar(20) NULL,
	PostalCode varchar(10) NULL,
	ServerVersion varchar(20) NULL
)
GO

CREATE TABLE Users (
	UserID int IDENTITY(1,1) NOT NULL,
	UserName varchar(50) NOT NULL,
	Password varchar(50) NULL,
	Status int NOT NULL,
	ReportManagerAccess smallint NOT NULL,
	RmpAccess int NOT NULL
)
GO

CREATE TABLE RM_Category (
	CategoryID int IDENTITY(1,1) NOT NULL,
	CategoryName varchar(100) NOT NULL,
	CategoryDescription varchar(500) NULL
)
GO

CREATE TABLE RM_Report (
	ReportID int IDENTITY(1,1) NOT NULL,
	CategoryID int NOT NULL,
	ReportName varchar(100) NOT NULL,
	ReportDescription varchar(500) NULL,
	Filename varchar(255) NULL,
	IsPredefined bit NOT NULL,
	Content text NULL,
	Version varchar(10) NULL
)
GO

CREATE TABLE RM_Objects (
	ObjectID int IDENTITY(1,1) NOT NULL,
	ParentID int NULL,
	ObjectName varchar(100) NOT NULL,
	ParentName varchar(100) NULL,
	Title varchar(100) NULL,
	LinkType int NULL,
	LinkExpression varchar(500) NULL
)
GO

CREATE TABLE RM_Fields (
	FieldID int IDENTITY(1,1) NOT NULL,
	ObjectName varchar(100) NULL,
	FieldName varchar(100) NOT NULL,
	Title varchar(100) NULL,
	CanGroup bit NOT NULL,
	CanSort bit NOT NULL
)
GO

CREATE TABLE RM_Parameters (
	ParamID int IDENTITY(1,1) NOT NULL,
	ObjectName varchar(100) NOT NULL,
	FieldName varchar(100) NOT NULL,
	ParamPrompt varchar(100) NULL,
	ParamOperator varchar(20) NULL,
	ParamSQL varchar(1000) NULL
)
GO

CREATE TABLE HCAIStatusLog (
	StatusID int IDENTITY(1,1) NOT NULL,
	InvoiceID float NULL,
	ReportID float NULL,
	OCFType varchar(10) NOT NULL,
	OCFStatus smallint NOT NULL,
	StatusDate datetime NOT NULL,
	StatusTime datetime NOT NULL,
	IsCurrentStatus bit NOT NULL,
	Archived bit NOT NULL,
	HCAIDocumentNumber varchar(50) NULL
)
GO

CREATE TABLE MVAInvoice (
	InvoiceID float NOT NULL,
	IIAdjFirstName varchar(50) NULL,
	IIAdjLastName varchar(50) NULL,
	IIName varchar(100) NULL,
	InvoiceVersion varchar(10) NULL
)
GO

CREATE TABLE InvoceGeneralInfo (
	InvoiceID float NOT NULL,
	CaseID varchar(20) NOT NULL,
	MVATotal float NULL
)
GO

CREATE TABLE InvoiceItemDetails (
	InvoiceID float NOT NULL,
	aItemAmount money NULL
)
GO

CREATE TABLE Client (
	client_id float NOT NULL,
	last_name varchar(50) NULL,
	first_name varchar(50) NULL
)
GO

CREATE TABLE Client_Case (
	CaseID varchar(20) NOT NULL,
	client_id float NOT NULL
)
GO

CREATE TABLE OCF18 (
	ReportID float NOT NULL,
	MVAAFirstName varchar(50) NULL,
	MVAALastName varchar(50) NULL,
	MVAInsName varchar(100) NULL,
	Total float NULL,
	ATotal float NULL,
	PlanNo int NULL
)
GO

CREATE TABLE OCF22 (
	ReportID float NOT NULL,
	MVAAFirstName varchar(50) NULL,
	MVAALastName varchar(50) NULL,
	MVAInsName varchar(100) NULL,
	Total float NULL,
	ATotal float NULL,
	PlanNo int NULL
)
GO

CREATE TABLE OCF23 (
	ReportID float NOT NULL,
	MVAAFirstName varchar(50) NULL,
	MVAALastName varchar(50) NULL,
	MVAInsName varchar(100) NULL,
	Total float NULL,
	ATotal float NULL,
	PlanNo int NULL
)
GO

CREATE TABLE PaperWork (
	ReportID float NOT NULL,
	CaseID varchar(20) NOT NULL
)
GO

CREATE TABLE CalendarTable (
	Date datetime NOT NULL,
	WDay int NOT NULL
)
GO

-- The business. Its licence columns hold an expired, blocked licence (expiry 01/01/2020).
INSERT INTO Business_Center (BusinessName, HCAILogin, HCAIPassword, HCAIID, PNLine1, ReleaseDate, EZ, UZ, LZ,
	CFirstName, CLastName, Address, PNMobile, City, Province, Fax, PostalCode, ServerVersion)
VALUES ('Sample Clinic', 'hcaiuser', 'hcaipass', 'FAC-0001', '416-555-0100', '01/01/2010', 'AKBZAKBZCYAKCYAK', '',
	'01010101010101010101', 'Jane', 'Owner', '1 Main Street', '416-555-0101', 'Toronto', 'ON', '416-555-0102', 'M1M 1M1', '1')
GO

-- The Reportus user: all four access bits.
INSERT INTO Users (UserName, Password, Status, ReportManagerAccess, RmpAccess) VALUES ('admin', 'admin', 1, 1, 15)
GO

INSERT INTO RM_Category (CategoryName, CategoryDescription) VALUES ('General', 'General reports');
GO

-- What the Report Builder offers: clients, their cases, the cases' invoices and the invoices'
-- items, each linked to the object above it.
INSERT INTO RM_Objects (ParentID, ObjectName, ParentName, Title, LinkType, LinkExpression) VALUES (NULL, 'Client', NULL, 'Clients', NULL, NULL);
INSERT INTO RM_Objects (ParentID, ObjectName, ParentName, Title, LinkType, LinkExpression) VALUES (1, 'Client_Case', 'Client', 'Cases', 1, 'Client_Case.client_id = Client.client_id');
INSERT INTO RM_Objects (ParentID, ObjectName, ParentName, Title, LinkType, LinkExpression) VALUES (2, 'InvoceGeneralInfo', 'Client_Case', 'Invoices', 1, 'InvoceGeneralInfo.CaseID = Client_Case.CaseID');
INSERT INTO RM_Objects (ParentID, ObjectName, ParentName, Title, LinkType, LinkExpression) VALUES (3, 'InvoiceItemDetails', 'InvoceGeneralInfo', 'Invoice items', 2, 'InvoiceItemDetails.InvoiceID = InvoceGeneralInfo.InvoiceID');
GO

INSERT INTO RM_Fields (ObjectName, FieldName, Title, CanGroup, CanSort) VALUES ('Client', 'last_name', 'Last name', 1, 1);
INSERT INTO RM_Fields (ObjectName, FieldName, Title, CanGroup, CanSort) VALUES ('Client', 'first_name', 'First name', 1, 1);
INSERT INTO RM_Fields (ObjectName, FieldName, Title, CanGroup, CanSort) VALUES ('Client_Case', 'CaseID', 'Case', 1, 1);
INSERT INTO RM_Fields (ObjectName, FieldName, Title, CanGroup, CanSort) VALUES ('InvoceGeneralInfo', 'MVATotal', 'Invoice total', 0, 1);
INSERT INTO RM_Fields (ObjectName, FieldName, Title, CanGroup, CanSort) VALUES ('InvoiceItemDetails', 'aItemAmount', 'Item amount', 0, 1);
GO

INSERT INTO RM_Parameters (ObjectName, FieldName, ParamPrompt, ParamOperator, ParamSQL) VALUES ('Client', 'last_name', 'Client last name', '=', 'SELECT DISTINCT last_name AS PValue FROM Client ORDER BY last_name');
GO
