-- The tables that the program reads and writes: the shop's database lg and the error log nlog.
CREATE DATABASE IF NOT EXISTS lg;
USE lg;

-- status follows from the time stamps: 3 once the labels are printed, 2 once the mail is sent,
-- 1 once the order is queued, else 0.
CREATE TABLE IF NOT EXISTS orders (
    id INT AUTO_INCREMENT PRIMARY KEY,
    customer TEXT NOT NULL,
    cart TEXT NOT NULL,
    payment TEXT NOT NULL,
    created DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    queued DATETIME NULL,
    mailSend DATETIME NULL,
    labelPrint DATETIME NULL,
    status INT AS (CASE WHEN labelPrint IS NOT NULL THEN 3 WHEN mailSend IS NOT NULL THEN 2
                        WHEN queued IS NOT NULL THEN 1 ELSE 0 END) VIRTUAL
);

CREATE TABLE IF NOT EXISTS article (
    article_id INT AUTO_INCREMENT PRIMARY KEY,
    articlenumber VARCHAR(20) NOT NULL UNIQUE,
    price DOUBLE NOT NULL,
    weigth DOUBLE NOT NULL,
    size VARCHAR(20) NOT NULL,
    color INT NOT NULL,
    waregroup INT NOT NULL,
    unit INT NOT NULL
);

CREATE TABLE IF NOT EXISTS colors (
    color_id INT PRIMARY KEY,
    name VARCHAR(100) NOT NULL,
    name_en VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS units (
    unit_id INT PRIMARY KEY,
    name VARCHAR(100) NOT NULL,
    name_en VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS waregroups (
    waregroup_id INT PRIMARY KEY,
    name VARCHAR(100) NOT NULL,
    name_en VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS article_specialOffers (
    articlenumber VARCHAR(20) PRIMARY KEY,
    name_de VARCHAR(255) NOT NULL,
    name_en VARCHAR(255) NOT NULL,
    price DOUBLE NOT NULL,
    image VARCHAR(255) NOT NULL
);

CREATE TABLE IF NOT EXISTS cart_sessions (
    idcartsession INT AUTO_INCREMENT PRIMARY KEY,
    session VARCHAR(64) NOT NULL,
    customer TEXT NULL,
    payment TEXT NULL,
    processed DATETIME NULL,
    finished DATETIME NULL
);

-- One row per change of a cart; a removal is a negative amount.
CREATE TABLE IF NOT EXISTS cart (
    session VARCHAR(64) NOT NULL,
    article VARCHAR(20) NOT NULL,
    amount INT NOT NULL
);

CREATE TABLE IF NOT EXISTS customerworks (
    idcustomerworks INT AUTO_INCREMENT PRIMARY KEY,
    url VARCHAR(255) NOT NULL,
    name VARCHAR(255) NOT NULL,
    text_de TEXT NOT NULL,
    text_en TEXT NOT NULL
);

CREATE DATABASE IF NOT EXISTS nlog;

-- One row per event that ErrorHandler logs.
CREATE TABLE IF NOT EXISTS nlog.log (
    Application VARCHAR(255) NULL,
    Logged DATETIME NULL,
    Level VARCHAR(50) NULL,
    Message TEXT NULL,
    Logger VARCHAR(255) NULL,
    CallSite TEXT NULL,
    Exception TEXT NULL,
    ExceptionData TEXT NULL,
    ExceptionStackTrace TEXT NULL
);
