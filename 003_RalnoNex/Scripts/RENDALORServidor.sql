-- pendiente
select 1
