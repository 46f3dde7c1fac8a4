-- Rows of the file and update tests (tests/FilesTests.cs): a newer release for the RK robot stand-in (mainboard 7,
-- release 512), whose image the file servers serve (tests/data/files/rt/Files/Software Versions/RK_513.bin).
USE [SW_ROBOTOOLS];
GO
INSERT INTO [Software Versions] ([Robot Type], [Configuration], [Mainboard Versions], [Software Version Path], [Software Version Release Id],
    [Software Version Test Id], [ESB], [Comments], [ROM CRC], [Cpu Memory Size]) VALUES
    (4, 3, N'6-7', N'Software Versions/RK_513.bin', 513, 0, N'RK7', N'Test release of the file tests', 23130, N'Kb_512');
GO
