CREATE TABLE IF NOT EXISTS Articles (
    Id TEXT PRIMARY KEY,
    ApplicationId TEXT NOT NULL,
    MainCategoryId TEXT NOT NULL,
    MainCategoryAlias TEXT,
    Source TEXT,
    SourceUrl TEXT,
    Title TEXT,
    Content TEXT,
    PublishOnDate TEXT,
    UserId TEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS ArticleObjectRelations (
    ApplicationId TEXT NOT NULL,
    ArticleId TEXT NOT NULL,
    CategoryId TEXT NOT NULL,
    IsMainCategory INTEGER NOT NULL,
    PublishOnDate TEXT,
    PRIMARY KEY (ArticleId, CategoryId)
);
