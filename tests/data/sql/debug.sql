-- [Debug Parameters] rows of the debug tests (tests/DebugTests.cs): the RK rows the robot stand-in streams (prefix 100,
-- row 1 of debug types 1, 2, 4 and 5). Loaded by the SQL Server stand-in at its start.
USE [SW_ROBOTOOLS];
GO
INSERT INTO [Debug Parameters] ([product family id], [Debug Type], [Debug Name], [Row Prefix], [Debug Row Number], [Debug Row Param Count],
    [Debug String], [Debug Group Name], [Param 1], [Param 2], [Param 3], [Param 4], [Param 5]) VALUES
    (4, 1, N'Wire', N'100', 1, 4, N'Wire debug', N'Wire', N'Left signal', N'Right signal', N'Inside', N'Wire state', NULL),
    (4, 2, N'Battery', N'100', 1, 4, N'Battery debug', N'Power', N'Battery mV', N'Battery mA', N'Battery percent', N'Charging', NULL),
    (4, 4, N'Drive', N'100', 1, 5, N'Drive debug', N'Motion', N'Left drive', N'Right drive', N'Left current', N'Right current', N'Heading'),
    (4, 5, N'Mow', N'100', 1, 4, N'Mow debug', N'Motion', N'Left mow pwm', N'Right mow pwm', N'Left mow current', N'Right mow current', NULL);
GO
