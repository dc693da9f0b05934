create table SCCalls (
  CallID int primary key,
  CallNumber nvarchar(20),
  Description nvarchar(200),
  EquipmentID int,
  TechnicianID int
);

create table SCEquipments (
  EquipmentID int primary key,
  EquipmentNumber nvarchar(20),
  SerialNumber nvarchar(40),
  ModelID int,
  TechnicianID int
);

create table ICModels (
  ModelID int primary key,
  Model nvarchar(40),
  MakeID int
);

create table ICMakes (
  MakeID int primary key,
  Make nvarchar(40)
);

create table SCTechnicians (
  TechnicianID int primary key,
  Active bit
);

create table SHAgents (
  AgentID int primary key,
  AgentNumber nvarchar(20),
  Active bit
);

create table PREmployees (
  EmployeeID int primary key,
  Email nvarchar(100),
  PrefFullName nvarchar(100),
  Active bit
);
