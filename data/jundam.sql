create table jundam (jsubj text, jyear text, jban text);
