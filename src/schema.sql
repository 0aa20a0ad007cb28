CREATE TABLE uap_DataSetJson (id INTEGER PRIMARY KEY, name TEXT NOT NULL, type INTEGER NOT NULL);
CREATE TABLE QueryQuota (query_limit INTEGER NOT NULL, query_count INTEGER NOT NULL);
INSERT INTO QueryQuota (query_limit, query_count) VALUES (1000, 0);
