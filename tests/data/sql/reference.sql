-- Rows of the SQL tests (tests/SqlTests.cs): models, software versions, translations, robot messages, reasons and one
-- robot's work history. Loaded by the SQL Server stand-in at its start.
USE [SW_PRODUCT_LINE];
GO
INSERT INTO [Model] ([product family id], [model id], [model name], [product line name]) VALUES
    (1, 101, N'RS 630', N'Garden'), (4, 401, N'RK 2000', N'Park');
GO
USE [SW_ROBOTOOLS];
GO
INSERT INTO [Software Versions] ([Robot Type], [Configuration], [Mainboard Versions], [Software Version Path], [Software Version Release Id],
    [Software Version Test Id], [ESB], [Comments], [ROM CRC], [Cpu Memory Size]) VALUES
    (4, 9, N'3-5,8', N'Software Versions/RK_9_212.hex', 212, 0, N'A,B', N'Test release of the SQL tests', 4660, N'Kb_512');
INSERT INTO [Translations] ([English], [German], [French], [Max Width], [Controller Name], [Font Weight], [Font Family], [Font Style],
    [Font Stretch], [Font Size], [English Validation]) VALUES
    (N'Start', N'Starten', N'Démarrer', 120, N'Start_button', N'Normal', N'Segoe UI', N'Normal', N'Normal', 12, 1),
    (N'Stop', N'Anhalten', NULL, NULL, N'Stop_button', N'Bold', N'Segoe UI', N'Normal', N'Normal', NULL, 0);
INSERT INTO [Robot Messages] ([Message Type], [Robot Type], [Message Id], [Message]) VALUES
    (0, 4, 1, N'Rain detected'), (1, 4, 2, N'Wheel motor blocked');
GO
USE [SW_DATA_GENERAL];
GO
INSERT INTO [Edge End Reasons] ([edge end reason id], [edge end reason description]) VALUES (1, N'Wire end reached'), (2, N'Timeout');
INSERT INTO [Edge Near Wire End Reasons] ([edge near wire end reason id], [edge near wire end reason description]) VALUES (1, N'Near wire lost');
INSERT INTO [Stop Reasons] ([stop reason id], [stop reason description]) VALUES (1, N'Rain'), (2, N'Lifted'), (3, N'Low battery');
INSERT INTO [Departure Disable Reasons] ([departure disable reason id], [departure disable reason description]) VALUES (1, N'Frost');
INSERT INTO [Operation Stop States] ([operation stop state id], [operation stop state description]) VALUES (1, N'Docked');
INSERT INTO [Operation Stop Event Types] ([operation stop event type id], [operation stop event type description]) VALUES (1, N'User stop');
INSERT INTO [Robot Zones] ([Robot Serial Number], [Zone Id], [Zone Name], [Zone Area]) VALUES
    (N'RK1105200019', 1, N'Front lawn', 350.5), (N'RK1105200019', 2, N'Back lawn', 820);
INSERT INTO [Robot Operations] ([Robot Serial Number], [Robot Type], [Operation Id], [Start Time], [End Time], [Zone Id], [Mowed Area],
    [Stop Reason Id], [Departure Disable Reason Id], [Edge Near Wire End Reason Id]) VALUES
    (N'RK1105200019', 4, 2, '2026-06-02 09:00:00', '2026-06-02 10:30:00', 2, 410, 3, NULL, NULL),
    (N'RK1105200019', 4, 1, '2026-06-01 09:00:00', '2026-06-01 09:45:00', 1, 175.25, 1, 1, 1),
    (N'RS2203417751', 1, 1, '2026-06-01 08:00:00', '2026-06-01 08:20:00', 1, 90, 2, NULL, NULL);
GO
