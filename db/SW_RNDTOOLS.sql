-- SW_RNDTOOLS
-- Catalog of the Devtools project (its local default); the code reads no table of its own from it.
CREATE DATABASE [SW_RNDTOOLS];
GO
USE [SW_RNDTOOLS];
GO

