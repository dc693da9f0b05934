insert into ICMakes values (1, 'Canon');
insert into ICModels values (2, 'imageRUNNER C5550', 1);
insert into SCTechnicians values (7, 1), (8, 0), (9, 1);
insert into SHAgents values (7, 'A-7', 1), (8, 'A-8', 1), (9, 'A-9', 0);
insert into PREmployees values (7, 'pat@dealer.example', 'Pat Doe', 1), (8, 'sam@dealer.example', 'Sam Roe', 1), (9, 'kim@dealer.example', 'Kim Poe', 1);
insert into SCEquipments values (10, 'E-10', 'SN-AAA', 2, 7), (11, 'E-11', 'SN-BBB', 2, 8);
insert into SCCalls values (101, 'T-1001', 'Copier jams on tray 2', 11, 9), (102, 'T-1002', 'Toner', 10, 7);
