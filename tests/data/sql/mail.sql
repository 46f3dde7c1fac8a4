-- Row of the mail tests (tests/MailTests.cs): the feedback mail settings of the tests' client ("Tests", feedback type
-- Bug = 1), sending through the mail stand-in (stubs/mail, smtp.mail.example port 2525). Loaded by the SQL Server
-- stand-in at its start.
USE [SW_ROBOTOOLS];
GO
INSERT INTO [Mail Configuration] ([Application Type], [Feedback Type], [Source Mail], [User Name], [Password], [Port], [Smtp],
    [Mail Adresses], [Max Size]) VALUES
    (N'Tests', 1, N'feedback@mail.example', N'feedback@mail.example', N'test-password', 2525, N'smtp.mail.example',
     N'team@mail.example,qa@mail.example', 10485760);
GO
