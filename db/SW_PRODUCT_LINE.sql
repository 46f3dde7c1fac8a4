-- SW_PRODUCT_LINE
-- Robot models (Model: Insert_model_table_to_list).
CREATE DATABASE [SW_PRODUCT_LINE];
GO
USE [SW_PRODUCT_LINE];
GO

CREATE TABLE [dbo].[Model] (
    [product family id] int,
    [model id] int,
    [model name] nvarchar(100),
    [product line name] nvarchar(100)
);
GO

