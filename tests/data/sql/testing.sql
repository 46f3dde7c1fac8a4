-- Rows of the BIT and scripted-test tests (tests/TestingTests.cs): the RK drive BIT (test 4, test_drive) with its two
-- inputs, outputs and error messages, a system failure message, and four Robotools tests (telemetry index 35 is
-- battery_voltage, 100 battery_percent; command function 0 Api, 2 User_question, 3 Sub_test; API message 2 Telemetry,
-- 3 Bit). Loaded by the SQL Server stand-in at its start.
USE [SW_ROBOT_BIT_TESTS];
GO
INSERT INTO [Test Input Param] ([Product Family ID], [Test ID], [Test Name], [Input Param 1 Name], [Input Param 1 Value],
    [Input Param 2 Name], [Input Param 2 Value]) VALUES (4, 4, N'test_drive', N'Left speed', 300, N'Right speed', 300);
INSERT INTO [Output Param Name] ([Product Family ID], [Test ID], [Test Name], [Output Param 1 Name], [Output Param 2 Name]) VALUES
    (4, 4, N'test_drive', N'Left speed reached', N'Right speed reached');
INSERT INTO [Tests Error Messages] ([Product Family ID], [Test ID], [Error Bit Number], [Message]) VALUES
    (4, 4, 0, N'Left drive motor too slow'), (4, 4, 1, N'Right drive motor too slow');
GO
USE [SW_ROBOTOOLS];
GO
INSERT INTO [Robot Messages] ([Message Type], [Robot Type], [Message Id], [Message]) VALUES (2, 4, 7, N'Drive motor failure');
INSERT INTO [Test Types] ([Test ID], [Test Name], [Robot Type], [Required Loops], [Show In Tests]) VALUES
    (1, N'Battery check', 4, 2, 1), (2, N'Battery limit', 4, 1, 1), (3, N'Drive check', 4, 1, 1), (4, N'Battery level', 4, 1, 0);
INSERT INTO [Test Commands] ([Test Id], [Command Id], [Loop Id], [Command Function Id], [Command Name], [API Message ID],
    [Api Message Type], [Sub Api Message Type], [Wait For Result], [Parameters], [User Message], [Pass Next Command],
    [Fail Next Command], [Pass User Message], [Fail User Message], [Ok Button Text], [Cancel Button Text], [Internal Test ID],
    [Max Communication Retry], [Delay], [Is Cancel Button Stop Test]) VALUES
    (1, 1, 1, 0, N'Battery voltage', 2, 0, 0, 0, N'', NULL, -1, N'-1', N'Battery good', N'Battery bad', N'Ok', N'Cancel', NULL, 3, 0, 1),
    (1, 1, 2, 0, N'Battery voltage', 2, 0, 0, 0, N'', NULL, -1, N'-1', N'Battery good', N'Battery bad', N'Ok', N'Cancel', NULL, 3, 0, 1),
    (2, 1, 1, 0, N'Battery voltage', 2, 0, 0, 0, N'', NULL, -1, N'-1', N'Battery good', N'Battery voltage out of range', N'Ok', N'Cancel', NULL, 3, 0, 1),
    (3, 1, 1, 2, N'Lift', NULL, NULL, NULL, 0, NULL, N'Lift the robot and press Ok', 2, N'-1', NULL, N'Not lifted', N'Ok', N'Cancel', NULL, 1, 0, 0),
    (3, 2, 1, 3, N'Battery level', NULL, NULL, NULL, 0, NULL, NULL, 3, N'-1', NULL, N'Battery low', N'Ok', N'Cancel', 4, 1, 0, 1),
    (3, 3, 1, 0, N'Drive BIT', 3, 4, 1, 1, N'', NULL, -1, N'-1', N'Drive good', N'Drive failed', N'Ok', N'Cancel', NULL, 1, 0, 1),
    (4, 1, 1, 0, N'Battery percent', 2, 0, 0, 0, N'', NULL, -1, N'-1', N'Battery charged', N'Battery low', N'Ok', N'Cancel', NULL, 3, 0, 1);
INSERT INTO [Test Results] ([Test Id], [Command Id], [Loop Id], [Result Index], [Result Name], [Min Expected Value],
    [Max Expected Value], [Analize Function], [Sampling Delay], [Sampling Timeout]) VALUES
    (1, 1, 1, 35, N'Battery mV', 20000, 26000, 0, 0, 1000), (1, 1, 2, 35, N'Battery mV', 20000, 26000, 0, 0, 1000),
    (2, 1, 1, 35, N'Battery mV', 27000, 30000, 0, 0, 1000), (3, 1, 1, 0, N'Answer', NULL, NULL, 0, 0, 1000),
    (3, 2, 1, 0, N'Sub-test', NULL, NULL, 0, 0, 1000), (3, 3, 1, 0, N'BIT errors', NULL, NULL, 0, 0, 5000),
    (4, 1, 1, 100, N'Battery %', 1, 100, 0, 0, 1000);
GO
