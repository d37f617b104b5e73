-- TelteNo database schema (SQL Server). Run it in an empty database, e.g.
--   sqlcmd -S localhost -E -Q "CREATE DATABASE TelteNo"
--   sqlcmd -S localhost -E -d TelteNo -i TelteNo.sql
-- The DAOs read columns by position, so the column order of each table and view matters.

CREATE TABLE [dbo].[Products] (
    [productID]             INT IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    [productName]           NVARCHAR(100)  NOT NULL,
    [productCode]           INT            NOT NULL,
    [productBarcode]        NVARCHAR(50)   NOT NULL,
    [productQuantity]       INT            NOT NULL,
    [productSellingPrice]   DECIMAL(18, 2) NOT NULL,
    [productPurchasePrice]  DECIMAL(18, 2) NOT NULL,
    [productDiscount]       DECIMAL(18, 4) NOT NULL,
    [productSellingTax]     DECIMAL(18, 4) NOT NULL,
    [productPurchasingTax]  DECIMAL(18, 4) NOT NULL,
    [productExpiryDate]     DATETIME       NOT NULL,
    [productCreatedOn]      DATETIME       NOT NULL,
    [productLastModifiedOn] DATETIME       NOT NULL
);
GO

CREATE TABLE [dbo].[Expenses] (
    [ExpenseID]             INT IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    [ExpenseAmount]         DECIMAL(18, 2) NOT NULL,
    [ExpenseType]           INT            NOT NULL,
    [ExpenseDescription]    NVARCHAR(255)  NOT NULL,
    [ExpenseDate]           DATETIME       NOT NULL,
    [ExpenseCreatedOn]      DATETIME       NOT NULL,
    [ExpenseLastModifiedOn] DATETIME       NOT NULL
);
GO

CREATE TABLE [dbo].[Sales] (
    [saleID]             INT      NOT NULL PRIMARY KEY,
    [customerID]         INT      NOT NULL,
    [userID]             INT      NOT NULL,
    [saleDate]           DATETIME NOT NULL,
    [saleStatus]         INT      NOT NULL,
    [saleCreatedOn]      DATETIME NOT NULL,
    [saleLastModifiedOn] DATETIME NOT NULL
);
GO

CREATE TABLE [dbo].[SaleDetails] (
    [saleID]                    INT            NOT NULL,
    [productCode]               INT            NOT NULL,
    [unitPrice]                 DECIMAL(18, 2) NOT NULL,
    [quantity]                  INT            NOT NULL,
    [profit]                    DECIMAL(18, 4) NOT NULL,
    [discount]                  DECIMAL(18, 4) NOT NULL,
    [tax]                       DECIMAL(18, 4) NOT NULL,
    [saleDetailsCreatedOn]      DATETIME       NOT NULL,
    [saleDetailsLastModifiedOn] DATETIME       NOT NULL,
    PRIMARY KEY ([saleID], [productCode])
);
GO

CREATE TABLE [dbo].[Customers] (
    [customerID]             INT IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    [customerName]           NVARCHAR(100) NOT NULL,
    [customerPhone]          NVARCHAR(50)  NOT NULL,
    [customerEmail]          NVARCHAR(100) NOT NULL,
    [customerCreatedOn]      DATETIME      NOT NULL,
    [customerLastModifiedOn] DATETIME      NOT NULL
);
GO

-- creditReturnDate holds the date the credit is due (CreditDAO writes the due date there).
CREATE TABLE [dbo].[Credit] (
    [creditID]         INT IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    [saleID]           INT      NOT NULL,
    [creditReturnDate] DATETIME NOT NULL,
    [creditStatus]     INT      NOT NULL DEFAULT 0,
    [createdOn]        DATETIME NOT NULL,
    [lastModifiedOn]   DATETIME NOT NULL
);
GO

CREATE SEQUENCE [dbo].[ProductSequence] AS INT START WITH 1 INCREMENT BY 1;
CREATE SEQUENCE [dbo].[ExpenseSequence] AS INT START WITH 1 INCREMENT BY 1;
CREATE SEQUENCE [dbo].[SaleSequence] AS INT START WITH 1 INCREMENT BY 1;
CREATE SEQUENCE [dbo].[CustomerSequence] AS INT START WITH 1 INCREMENT BY 1;
CREATE SEQUENCE [dbo].[CreditSequence] AS INT START WITH 1 INCREMENT BY 1;
GO

-- Columns in the order CreditDAO.GetAllCredits reads them: ID, sale ID, customer name, due date,
-- return date, total amount, status.
CREATE VIEW [dbo].[credit_view] AS
SELECT cr.[creditID],
       cr.[saleID],
       ISNULL(c.[customerName], N'') AS [customerName],
       cr.[creditReturnDate] AS [creditDueDate],
       cr.[creditReturnDate],
       CAST(ISNULL(SUM(sd.[unitPrice] * (1 - sd.[discount]) * (1 + sd.[tax]) * sd.[quantity]), 0) AS DECIMAL(18, 2)) AS [totalAmount],
       cr.[creditStatus]
FROM [dbo].[Credit] cr
LEFT JOIN [dbo].[Sales] s ON s.[saleID] = cr.[saleID]
LEFT JOIN [dbo].[Customers] c ON c.[customerID] = s.[customerID]
LEFT JOIN [dbo].[SaleDetails] sd ON sd.[saleID] = cr.[saleID]
GROUP BY cr.[creditID], cr.[saleID], c.[customerName], cr.[creditReturnDate], cr.[creditStatus];
GO
