-- SW_DATA_GENERAL
-- Reason tables (Get_*_table, Manager.ExternalSystems.cs) and the robots' work history (Server.Data_History).
CREATE DATABASE [SW_DATA_GENERAL];
GO
USE [SW_DATA_GENERAL];
GO

CREATE TABLE [dbo].[Edge End Reasons] (
    [edge end reason id] int,
    [edge end reason description] nvarchar(max)
);
GO

CREATE TABLE [dbo].[Edge Near Wire End Reasons] (
    [edge near wire end reason id] int,
    [edge near wire end reason description] nvarchar(max)
);
GO

CREATE TABLE [dbo].[Stop Reasons] (
    [stop reason id] int,
    [stop reason description] nvarchar(max)
);
GO

CREATE TABLE [dbo].[Departure Disable Reasons] (
    [departure disable reason id] int,
    [departure disable reason description] nvarchar(max)
);
GO

CREATE TABLE [dbo].[Operation Stop States] (
    [operation stop state id] int,
    [operation stop state description] nvarchar(max)
);
GO

CREATE TABLE [dbo].[Operation Stop Event Types] (
    [operation stop event type id] int,
    [operation stop event type description] nvarchar(max)
);
GO

CREATE TABLE [dbo].[Robot Zones] (
    [Robot Serial Number] nvarchar(100),
    [Zone Id] int,
    [Zone Name] nvarchar(100),
    [Zone Area] float
);
GO

CREATE TABLE [dbo].[Robot Operations] (
    [Robot Serial Number] nvarchar(100),
    [Robot Type] int,
    [Operation Id] int,
    [Start Time] datetime,
    [End Time] datetime,
    [Zone Id] int,
    [Mowed Area] float,
    [Stop Reason Id] int,
    [Departure Disable Reason Id] int,
    [Edge Near Wire End Reason Id] int
);
GO

