CREATE DATABASE IF NOT EXISTS lormetra CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'lormetra'@'localhost' IDENTIFIED BY 'lormetra';
GRANT ALL PRIVILEGES ON lormetra.* TO 'lormetra'@'localhost';
USE lormetra;

CREATE TABLE IF NOT EXISTS tokens (token VARCHAR(64) PRIMARY KEY, timetag DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE IF NOT EXISTS users (ID BIGINT AUTO_INCREMENT PRIMARY KEY, openid BIGINT NOT NULL UNIQUE, wechatname VARCHAR(64), username VARCHAR(64), sex INT DEFAULT 0);
CREATE TABLE IF NOT EXISTS business (ID BIGINT AUTO_INCREMENT PRIMARY KEY, uid BIGINT NOT NULL, biz_title VARCHAR(128), biz_summary VARCHAR(512), biz_content TEXT,
  biz_status INT, biz_view_permission INT, timetag DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE IF NOT EXISTS images (ID BIGINT AUTO_INCREMENT PRIMARY KEY, biz_id BIGINT NOT NULL, ori_image_url VARCHAR(512));
CREATE TABLE IF NOT EXISTS friends (uid BIGINT NOT NULL, fid BIGINT NOT NULL, confirmed TINYINT(1) DEFAULT 0, is_crony TINYINT(1) DEFAULT 0, PRIMARY KEY (uid, fid));

DELIMITER //
CREATE OR REPLACE PROCEDURE proc_get_token(OUT token VARCHAR(64))
BEGIN
  SET token = REPLACE(UUID(), '-', '');
  INSERT INTO tokens (token) VALUES (token);
END//

CREATE OR REPLACE PROCEDURE proc_client_get_business(IN _token VARCHAR(64), IN _startIdx INT, IN _endIdx INT)
BEGIN
  DECLARE _count INT DEFAULT _endIdx - _startIdx;
  IF NOT EXISTS (SELECT 1 FROM tokens WHERE token = _token) THEN
    SELECT 'invalid token' AS error;
  ELSE
    SELECT b.ID, b.biz_title, b.biz_summary, b.uid, u.wechatname, b.biz_status, b.biz_view_permission, b.biz_content, b.timetag,
      GROUP_CONCAT(i.ori_image_url ORDER BY i.ID SEPARATOR '&') AS img_urls, GROUP_CONCAT(i.ID ORDER BY i.ID SEPARATOR '&') AS img_ids
    FROM business b LEFT JOIN users u ON u.ID = b.uid LEFT JOIN images i ON i.biz_id = b.ID
    GROUP BY b.ID ORDER BY b.ID DESC LIMIT _startIdx, _count;
  END IF;
END//

CREATE OR REPLACE PROCEDURE proc_client_biz_insert(IN _token VARCHAR(64), IN _title VARCHAR(128), IN _summary VARCHAR(512), IN _content TEXT,
  IN _publisher BIGINT, IN _status INT, IN _view_permission INT, OUT errorcode INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tokens WHERE token = _token) THEN
    SET errorcode = -2;
  ELSEIF EXISTS (SELECT 1 FROM business WHERE uid = _publisher AND biz_title = _title AND biz_content = _content) THEN
    SET errorcode = -1;
  ELSE
    INSERT INTO business (uid, biz_title, biz_summary, biz_content, biz_status, biz_view_permission)
    VALUES (_publisher, _title, _summary, _content, _status, _view_permission);
    SET errorcode = 0;
  END IF;
END//

CREATE OR REPLACE PROCEDURE proc_user_get_info(IN _token VARCHAR(64), IN _openid BIGINT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tokens WHERE token = _token) THEN
    SELECT 'invalid token' AS error;
  ELSE
    SELECT ID, openid, wechatname, username, sex FROM users WHERE openid = _openid;
  END IF;
END//

CREATE OR REPLACE PROCEDURE proc_user_update_info(IN _token VARCHAR(64), IN _openid BIGINT, IN _wechatname VARCHAR(64), IN _username VARCHAR(64), IN _sex INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tokens WHERE token = _token) THEN
    SELECT 'invalid token' AS error;
  ELSE
    INSERT INTO users (openid, wechatname, username, sex) VALUES (_openid, _wechatname, _username, _sex)
      ON DUPLICATE KEY UPDATE wechatname = _wechatname, username = _username, sex = _sex;
    SELECT ID, openid, wechatname, username, sex FROM users WHERE openid = _openid;
  END IF;
END//

CREATE OR REPLACE PROCEDURE proc_user_get_friend_list(IN _token VARCHAR(64), IN _uid BIGINT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tokens WHERE token = _token) THEN
    SELECT 'invalid token' AS error;
  ELSE
    SELECT u.ID, u.wechatname, f.is_crony FROM friends f JOIN users u ON u.ID = f.fid WHERE f.uid = _uid AND f.confirmed = 1;
  END IF;
END//

CREATE OR REPLACE PROCEDURE proc_friend_add(IN _token VARCHAR(64), IN _uid BIGINT, IN _fid BIGINT, OUT errorcode INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tokens WHERE token = _token) THEN
    SET errorcode = -2;
  ELSEIF _uid = _fid OR (SELECT COUNT(*) FROM users WHERE ID IN (_uid, _fid)) < 2 THEN
    SET errorcode = -1;
  ELSE
    INSERT IGNORE INTO friends (uid, fid) VALUES (_uid, _fid);
    SET errorcode = 0;
  END IF;
END//

CREATE OR REPLACE PROCEDURE proc_friend_confirm(IN _token VARCHAR(64), IN _uid BIGINT, IN _fid BIGINT, OUT errorcode INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tokens WHERE token = _token) THEN
    SET errorcode = -2;
  ELSEIF NOT EXISTS (SELECT 1 FROM friends WHERE uid = _fid AND fid = _uid AND confirmed = 0) THEN
    SET errorcode = -1;
  ELSE
    UPDATE friends SET confirmed = 1 WHERE uid = _fid AND fid = _uid;
    INSERT INTO friends (uid, fid, confirmed) VALUES (_uid, _fid, 1) ON DUPLICATE KEY UPDATE confirmed = 1;
    SET errorcode = 0;
  END IF;
END//

CREATE OR REPLACE PROCEDURE proc_friend_delete(IN _token VARCHAR(64), IN _uid BIGINT, IN _fid BIGINT, OUT errorcode INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tokens WHERE token = _token) THEN
    SET errorcode = -2;
  ELSEIF NOT EXISTS (SELECT 1 FROM friends WHERE uid = _uid AND fid = _fid AND confirmed = 1) THEN
    SET errorcode = -1;
  ELSE
    DELETE FROM friends WHERE (uid = _uid AND fid = _fid) OR (uid = _fid AND fid = _uid);
    SET errorcode = 0;
  END IF;
END//

CREATE OR REPLACE PROCEDURE proc_friend_set_crony(IN _token VARCHAR(64), IN _uid BIGINT, IN _fid BIGINT, IN _is_crony TINYINT(1), OUT errorcode INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tokens WHERE token = _token) THEN
    SET errorcode = -2;
  ELSEIF NOT EXISTS (SELECT 1 FROM friends WHERE uid = _uid AND fid = _fid AND confirmed = 1) THEN
    SET errorcode = -1;
  ELSE
    UPDATE friends SET is_crony = _is_crony WHERE uid = _uid AND fid = _fid;
    SET errorcode = 0;
  END IF;
END//
DELIMITER ;
