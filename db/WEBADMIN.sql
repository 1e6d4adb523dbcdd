-- WEBADMIN schema for MariaDB (standing in for the site's SQL Server)
CREATE TABLE IF NOT EXISTS tbl_NsdlMultiISINResponse (
    nId INT AUTO_INCREMENT PRIMARY KEY,
    nReqRef BIGINT NOT NULL,
    sISIN VARCHAR(12),
    sISINName VARCHAR(100),
    sStatusCode VARCHAR(20),
    sOrdrRespDtls TEXT,
    sDepository VARCHAR(10),
    sDPId VARCHAR(20),
    sTransactionRefNo VARCHAR(50),
    sBrkrOrdrno VARCHAR(50),
    nOriginalQty INT,
    sUserId VARCHAR(50),
    sGroupId VARCHAR(50),
    KEY ix_nReqRef (nReqRef)
);

CREATE TABLE IF NOT EXISTS tbl_EdisErrorCodes (
    sCode VARCHAR(10) PRIMARY KEY,
    sDescription VARCHAR(255)
);

DROP PROCEDURE IF EXISTS stp_GetNsdlMultiISINResponse;
CREATE PROCEDURE stp_GetNsdlMultiISINResponse(IN reqRef VARCHAR(20))
    SELECT nReqRef, sISIN, sISINName, sStatusCode, sOrdrRespDtls, sDepository, sDPId, sTransactionRefNo,
        sBrkrOrdrno, nOriginalQty, sUserId, sGroupId
    FROM tbl_NsdlMultiISINResponse WHERE nReqRef = reqRef ORDER BY nId;

DROP PROCEDURE IF EXISTS stp_GetEdisErrorCodes;
CREATE PROCEDURE stp_GetEdisErrorCodes()
    SELECT sCode, sDescription FROM tbl_EdisErrorCodes;
