insert into ICMakes values (1, 'Canon');
insert into ICModels values (2, 'imageRUNNER ADVANCE C3530', 1);
insert into SCTechnicians values (5, 1);
insert into SHAgents values (5, 'A-5', 1);
insert into PREmployees values (5, 'lee@dealer.example', 'Lee Ray', 1);
insert into SCEquipments values (20, 'E-20', 'SN-2F4K9', 2, 5);
insert into SCCalls values (1001, 'T-1001', 'Paper jam in the finisher', 20, 5);
