create table year_table (ano integer, anow text, asubj text, ailsu text, aweekt text, mweek text, sjg text default '', adate text, aday text, achasi text);
create table time_table (u1 text, st2 text);
