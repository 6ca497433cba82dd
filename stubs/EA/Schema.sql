-- Stand-in for the host modelling tool's COM interop: the tables of a model file,
-- with the columns that the add-in's SQL and the stand-in's object members use.
CREATE TABLE IF NOT EXISTS t_package (
  Package_ID INTEGER PRIMARY KEY AUTOINCREMENT,
  Name TEXT, Parent_ID INTEGER DEFAULT 0, Notes TEXT, ea_guid TEXT UNIQUE, TPos INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS t_object (
  Object_ID INTEGER PRIMARY KEY AUTOINCREMENT,
  Object_Type TEXT, Name TEXT, Alias TEXT, Author TEXT, Version TEXT, Note TEXT,
  Package_ID INTEGER DEFAULT 0, Stereotype TEXT, NType INTEGER DEFAULT 0, Complexity TEXT,
  CreatedDate TEXT, ModifiedDate TEXT, Status TEXT, Priority TEXT, Phase TEXT,
  PDATA1 TEXT, ea_guid TEXT UNIQUE, ParentID INTEGER DEFAULT 0,
  TPos INTEGER DEFAULT 0, Locked INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS t_objectproperties (
  PropertyID INTEGER PRIMARY KEY AUTOINCREMENT,
  Object_ID INTEGER, Property TEXT, Value TEXT, Notes TEXT, ea_guid TEXT);
CREATE TABLE IF NOT EXISTS t_attribute (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  Object_ID INTEGER, Name TEXT, Type TEXT, Notes TEXT, "Default" TEXT,
  Pos INTEGER DEFAULT 0, ea_guid TEXT);
CREATE TABLE IF NOT EXISTS t_connector (
  Connector_ID INTEGER PRIMARY KEY AUTOINCREMENT,
  Name TEXT, Direction TEXT, Notes TEXT, Connector_Type TEXT, SourceRole TEXT, DestRole TEXT,
  Start_Object_ID INTEGER, End_Object_ID INTEGER, Stereotype TEXT, StyleEx TEXT, ea_guid TEXT UNIQUE,
  SourceStyle TEXT, DestStyle TEXT, DestIsAggregate INTEGER DEFAULT 0, SourceIsNavigable INTEGER DEFAULT 0,
  DestIsNavigable INTEGER DEFAULT 0, Btm_Mid_Label TEXT);
CREATE TABLE IF NOT EXISTS t_diagram (
  Diagram_ID INTEGER PRIMARY KEY AUTOINCREMENT,
  Package_ID INTEGER DEFAULT 0, ParentID INTEGER DEFAULT 0, Diagram_Type TEXT, Name TEXT,
  Version TEXT, Author TEXT, ShowDetails INTEGER DEFAULT 0, Notes TEXT, Stereotype TEXT,
  Orientation TEXT DEFAULT 'P', Scale INTEGER DEFAULT 100, ShowPackageContents INTEGER DEFAULT 1, PDATA TEXT, Locked INTEGER DEFAULT 0,
  ea_guid TEXT UNIQUE, Swimlanes TEXT, StyleEx TEXT);
CREATE TABLE IF NOT EXISTS t_diagramobjects (
  Instance_ID INTEGER PRIMARY KEY AUTOINCREMENT,
  Diagram_ID INTEGER, Object_ID INTEGER, RectTop INTEGER, RectLeft INTEGER,
  RectRight INTEGER, RectBottom INTEGER, Sequence INTEGER DEFAULT 0, ObjectStyle TEXT);
CREATE TABLE IF NOT EXISTS t_diagramlinks (
  Instance_ID INTEGER PRIMARY KEY AUTOINCREMENT,
  DiagramID INTEGER, ConnectorID INTEGER, Geometry TEXT, Style TEXT, Hidden INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS t_xref (
  XrefID TEXT, Name TEXT, Type TEXT, Visibility TEXT, Namespace TEXT, Requirement TEXT,
  "Constraint" TEXT, Behavior TEXT, Partition TEXT, Description TEXT, Client TEXT,
  Supplier TEXT, Link TEXT);
CREATE TABLE IF NOT EXISTS t_stereotypes (
  Stereotype TEXT);
CREATE TABLE IF NOT EXISTS t_propertytypes (
  Property TEXT, Notes TEXT);
CREATE TABLE IF NOT EXISTS t_document (
  DocID TEXT, DocName TEXT, ElementID TEXT, ElementType TEXT, DocType TEXT,
  BinContent BLOB, IsActive INTEGER DEFAULT 1, Sequence INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS t_secuser (
  UserID TEXT, UserLogin TEXT);
CREATE TABLE IF NOT EXISTS t_secusergroup (
  UserID TEXT, GroupID TEXT);
CREATE TABLE IF NOT EXISTS t_secgroup (
  GroupID TEXT, GroupName TEXT);
CREATE TABLE IF NOT EXISTS t_secuserpermission (
  UserID TEXT, PermissionID INTEGER);
CREATE TABLE IF NOT EXISTS t_secgrouppermission (
  GroupID TEXT, PermissionID INTEGER);
CREATE TABLE IF NOT EXISTS t_seclocks (
  UserID TEXT, GroupID TEXT, EntityType TEXT, EntityID TEXT);
CREATE TABLE IF NOT EXISTS usys_system (
  Property TEXT, Value TEXT);
