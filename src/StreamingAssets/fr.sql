-- fr.db: the strings StringsStoreSqlite reads; a key with no row shows the key itself.
CREATE TABLE strings (id TEXT PRIMARY KEY, value TEXT);
