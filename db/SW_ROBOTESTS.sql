-- SW_ROBOTESTS
-- Scripted test definitions of Robotests (Insert_*_table_to_list, Insert_new_test, Get_last_test_id).
CREATE DATABASE [SW_ROBOTESTS];
GO
USE [SW_ROBOTESTS];
GO

CREATE TABLE [dbo].[Test Types] (
    [Test ID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Test Name] nvarchar(100),
    [Robot Type] int,
    [Robot Configuration] nvarchar(100),
    [Required Loops] int,
    [Required Time] time,
    [Software Release ID] int,
    [Software Test ID] int,
    [Mainboard ID] int,
    [API version ID] int,
    [Button Text] nvarchar(100),
    [Button Image Path] nvarchar(100),
    [Show In Tests] bit,
    [Show In Calibrations] bit,
    [Show In Bit Tests] bit,
    [Show In Bit Calibration] bit,
    [Test Image Path] nvarchar(100),
    [Test Message] nvarchar(max),
    [Show On Debug Mode] bit,
    [Show On Beta Version] bit,
    [Show On Release Version] bit,
    [Show On Dev Version] bit,
    [Indication Id] int
);
GO

CREATE TABLE [dbo].[Test Devices] (
    [Test ID] int,
    [Device ID] int,
    [Device Type] int,
    [Robot Type] int,
    [Device Name] nvarchar(100),
    [Default Com] nvarchar(100)
);
GO

CREATE TABLE [dbo].[Test Commands] (
    [Test Id] int,
    [Command Id] int,
    [Loop Id] int,
    [Command Function Id] int,
    [Command Name] nvarchar(100),
    [API Message ID] int,
    [Api Message Type] int,
    [Sub Api Message Type] int,
    [Wait For Result] bit,
    [Parameters] nvarchar(max),
    [User Message] nvarchar(max),
    [Image Path] nvarchar(100),
    [Pass Next Command] int,
    [Fail Next Command] nvarchar(100),
    [Pass User Message] nvarchar(max),
    [Fail User Message] nvarchar(max),
    [Pass Image Path] nvarchar(100),
    [Fail Image Path] nvarchar(100),
    [Ok Button Text] nvarchar(100),
    [Cancel Button Text] nvarchar(100),
    [Internal Command ID] int,
    [Internal Test ID] int,
    [Max Communication Retry] int,
    [Delay] int,
    [Is Cancel Button Stop Test] bit,
    [Device Id] int
);
GO

CREATE TABLE [dbo].[Test Results] (
    [Test Id] int,
    [Command Id] int,
    [Result Index] int,
    [Loop Id] int,
    [Result Name] nvarchar(100),
    [Min Expected Value] int,
    [Max Expected Value] int,
    [Analize Function] int,
    [Sampling Time] int,
    [Sampling Number] int,
    [Sampling Delay] int,
    [Sampling Timeout] int,
    [Required Value Min] int,
    [Required Value Max] int,
    [Expected Values] nvarchar(100)
);
GO

