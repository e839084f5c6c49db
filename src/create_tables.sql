-- Zebra5 system tables. The personal tables are made by FormSetup from info_table/info_field.
create table user_main (
	user_id varchar primary key,
	passwd varchar,
	shimei text,
	level smallint,
	bikou text,
	create_date timestamp
);
create table curr_user (
	user_id varchar,
	login_computer varchar,
	login_time timestamp
);
create table kijyunbi (
	user_id varchar primary key,
	kijyunbi date
);
create table user_log (
	nichiji timestamp,
	user_id varchar,
	tanmatsu varchar,
	koui text
);
create table ninsyou (
	tanmatsu varchar primary key,
	riyousya varchar,
	pw varchar
);
create table meisyou_master (
	table_no integer,
	field_no integer,
	item_no integer,
	item_name text,
	primary key (table_no, field_no, item_no)
);
create table haizoku_master (
	haizoku_no serial primary key,
	parent_haizoku_no integer,
	haizoku_name text
);
create table keisanshiki (
	field_no integer primary key,
	shiki text,
	doit boolean
);
create table kensaku_master (
	kensaku_no serial primary key,
	kensaku_mei text,
	user_id varchar,
	share boolean
);
create table kensaku_meisai (
	kensaku_no integer,
	eda integer,
	table_no integer,
	field_no integer,
	kensaku_kigou varchar,
	atai text,
	renketsu integer,
	atai_no integer,
	primary key (kensaku_no, eda)
);
create table kensaku_kekka (
	user_id varchar,
	kojin_cd varchar
);
create table print_design (
	print_design_no serial primary key,
	print_design_name text,
	user_id varchar,
	paper_kind varchar,
	landscape boolean,
	margin_top integer,
	margin_bottom integer,
	margin_left integer,
	margin_right integer,
	header_height integer,
	footer_height integer,
	data_width integer,
	data_height integer
);
create table print_meisai (
	print_design_no integer,
	data_row_no integer,
	data_type integer,
	table_no integer,
	field_no integer,
	format text,
	data_string text,
	data_rect_x float8,
	data_rect_y float8,
	data_rect_width float8,
	data_rect_height float8,
	data_font_name text,
	data_font_size float8,
	data_color text,
	data_line_width integer,
	data_line_type text,
	data_point_x1 float8,
	data_point_y1 float8,
	data_point_x2 float8,
	data_point_y2 float8,
	selected boolean,
	rireki text,
	draw_area text,
	orderby integer,
	resizable boolean,
	primary key (print_design_no, data_row_no)
);
create table info_table (
	table_no integer primary key,
	name_e varchar,
	name_j varchar,
	use boolean not null,
	level_2_r boolean not null default false,
	level_2_w boolean not null default false,
	level_3_r boolean not null default false,
	level_3_w boolean not null default false,
	level_4_r boolean not null default false,
	level_4_w boolean not null default false,
	level_5_r boolean not null default false,
	level_5_w boolean not null default false
);
create table info_field (
	table_no integer,
	field_no integer,
	name_e varchar,
	name_j varchar,
	data_type varchar,
	is_keyfield boolean not null,
	sansyou_table varchar,
	ime_on boolean,
	data_size integer,
	width integer,
	height integer,
	orderby integer,
	primary key (table_no, field_no),
	unique (table_no, name_e)
);
