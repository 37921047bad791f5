create table basesmmd (abase text, baseno text);
create table hangsasubj (sno integer primary key, ano integer, mdno integer, ahmd text, ahchasi text, huchasi text, huyear text, ahname text, ahsubjcon text, ahsubj text, sp_t text, y1 text, y2 text, y3 text, y4 text, y5 text, y6 text);
create table huhangsa (shmd text, huchasi text, huyear text, nayoung text);
