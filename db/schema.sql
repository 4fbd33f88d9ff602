-- ExcelSQL 이 쓰는 역할, 데이터베이스, 스키마 excel. postgres 사용자로 psql 에 넣는다.
CREATE ROLE manager LOGIN PASSWORD 'manager';
CREATE DATABASE game OWNER manager;
\connect game
CREATE SCHEMA excel AUTHORIZATION manager;
