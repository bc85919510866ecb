-- The tables and columns that the register page reads. Dates are 'DD.MM.YYYY' text, or '' when not set.
CREATE TABLE login9 (key text, text text, parent text, viv boolean);

CREATE TABLE rekv (nn numeric, naim text);

CREATE TABLE vx (nom integer, org numeric, datt0 text, dkk0 text, dsnk0 text, nmestonah text, ktr boolean,
    pop1 text, pop2 text, pop3 text, pop4 text, pop5 text);

CREATE TABLE ish (nomis integer, org numeric, datt0 text, dsk0 text, datisp0 text, nmestonah text, kon boolean,
    pop1 text, pop2 text, pop3 text, pop4 text, pop5 text);

CREATE TABLE vnu (nomis integer, org numeric, datt0 text, dsk0 text, datisp0 text, nmestonah text, kon boolean,
    pop1 text, pop2 text, pop3 text, pop4 text, pop5 text);

CREATE TABLE nast (fstream boolean);

CREATE TABLE fotvx (dopn integer, foto0 bytea, put text);

CREATE TABLE fotis (dopn integer, foto0 bytea, put text);

CREATE TABLE fotvnu (dopn integer, foto0 bytea, put text);
